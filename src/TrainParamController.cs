/*
 * Drives one upgradeable train parameter row, showing its localized name, a fill bar and the
 * upgrade price. It picks which upgrade button to show from whether the player can pay, whether a
 * video upgrade is allowed and whether the maximum is reached. Upgrades cost coins, or a completed
 * rewarded video after a confirmation popup. A separate bonus button fills the gap to the maximum
 * for a completed video. Each successful change calls onPlus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Zenject;

public class TrainParamController : MonoBehaviour 
{
	public Text Label;
	public Text Value;
	public Text Price;
	public Text BonusText;
	public Image ValueBar;
	public GameObject UpgradeButton;
	public GameObject UpgradeByVideoButton;
	public GameObject BonusButton;

	private Action _onPlus;
	private bool _hasMoney;
	private bool _canUpgradeByVideo;
	private bool _reachMaxLevel;
	private TrainInfo.Param _param;
	[Inject]
	private PopupController _popup;
	[Inject]
	private IDataManager _playerData;

	public void Init(TrainInfo.Param param, int coins, Action onPlus)
	{
		// A null onPlus keeps the callback from an earlier Init.
		if (onPlus != null)
		{
			_onPlus = onPlus;
		}
		
		_param = param;

		int price = param.GetPrice();
		
		_reachMaxLevel = param.Value >= param.MaxValue;
		_hasMoney = coins >= price;
		Label.text = LocalizeText.FirstLetterToUpper(Localizator.s(param.Id.ToString().ToLower()));
		Value.gameObject.SetActive(false);
		// The bar divides by MaxValue + 1, so value 3 with bonus 1 and max 4 fills (3 + 1) / 5 =
		// 0.8.
		ValueBar.fillAmount = (param.Value * 1f + param.Bonus) / (param.MaxValue + 1);
		Price.text = price.ToString();
		// Init resets the row to the no-video state and hides the bonus button;
		// SetCanUpgradeByVideo and SetCanAddBonus turn them on again.
		SetCanUpgradeByVideo(false);
		BonusButton.SetActive(false);
	}

	public void SetCanUpgradeByVideo(bool canUpgradeByVideo = true)
	{
		_canUpgradeByVideo = canUpgradeByVideo;

		// Affordability takes priority over the video option. When neither applies, the upgrade
		// button stays visible but disabled, and at the maximum level no upgrade button shows.
		if (_hasMoney)
		{
			UpgradeButton.SetActive(!_reachMaxLevel);
			UpgradeByVideoButton.SetActive(false);
			UpgradeButton.GetComponent<Button>().interactable = true;
		}
		else if (_canUpgradeByVideo)
		{
			UpgradeButton.SetActive(false);
			UpgradeByVideoButton.SetActive(!_reachMaxLevel);

			Analytics.LogEvent("unity_request", "type", "upgrade", "bonus", _param.Id);
		}
		else
		{
			UpgradeButton.SetActive(!_reachMaxLevel);
			UpgradeByVideoButton.SetActive(false);
			UpgradeButton.GetComponent<Button>().interactable = false;
		}
	}

	public TrainInfo.Param GetParam()
	{
		return _param;
	}

	public void SetCanAddBonus()
	{
		BonusText.text = string.Format(Localizator.s("bonus_video"), _param.MaxValue - _param.Value);
		BonusButton.SetActive(DordevelLocator.getPlugin().IsRewardedVideoLoaded);

		Analytics.LogEvent("unity_request", "type", "max_ch", "bonus", _param.Id);
	}

	public void OnBonusClick()
	{
		BonusButton.SetActive(false);

		if (DordevelLocator.getPlugin().IsRewardedVideoLoaded)
		{
			Analytics.LogEvent("unity_show", "type", "max_ch", "bonus", _param.Id);
			DordevelLocator.getPlugin().ShowRewardedVideoAd((isComplete) => 
			{
				if (!isComplete) return;
				// The bonus covers exactly the gap, so value 3 of max 5 gets a bonus of 2.
				_param.Bonus = _param.MaxValue - _param.Value;
				if (_onPlus != null)
				{
					_onPlus();
				}
			});
		}
	}

	public void OnClick()
	{
		if (_hasMoney)
		{
			Analytics.LogEvent("button_upgrade", "characteristic", _param.Id);
			_playerData.SetInt(Data.Params.Coins, _playerData.GetInt(Data.Params.Coins) - _param.GetPrice());
			_param.AddLevel();

			if (_onPlus != null)
			{
				_onPlus();
			}
		}
		else if (_canUpgradeByVideo && DordevelLocator.getPlugin().IsRewardedVideoLoaded)
		{
			_popup.Show(Localizator.s("upgrady_by_video"), null, () => 
			{
				Analytics.LogEvent("unity_show", "type", "upgrade", "bonus", _param.Id);
				DordevelLocator.getPlugin().ShowRewardedVideoAd((isComplete) => 
				{
					if (!isComplete) return;

					_param.AddLevel();
					if (_onPlus != null)
					{
						_onPlus();
					}
				});
			});
		}
		else
		{
			_popup.Show(Localizator.s("not_enough_money"));
		}
	}
}
