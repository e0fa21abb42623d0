/*
 * Fills the end-of-run results screen. The left column reveals passengers, stations and reward one
 * second apart, while the experience counter animates from the old total to the new. When the run
 * earned coins and a rewarded video is ready, a right column shows the reward plus a 50% bonus,
 * which OnBonusClaimButton grants after a completed ad. Every exit path ends in the onClose
 * callback passed to Show.
 */
using Data;
using System;
using UnityEngine;
using Dordevel;
using Zenject;
using DG.Tweening;

public class ResultsController : MonoBehaviour 
{
	public GameObject RightPane;
	public GameObject ButtonGray;
	public GameObject ButtonGreen;
	public ResultLine PassengersCount;
	public ResultLine PassedStationsCount;
	public ResultLine RewardCount;
	public ResultLine ClaimButton;
	public ResultLine ClaimButton1;
	public ResultLine PassengersCountRight;
	public ResultLine PassedStationsCountRight;
	public ResultLine RewardCountRight;
	public ResultLine ClaimButtonRight;
	public TextCounterView Experience;
	
	private int _rewardBonus = 0;
	[Inject]
	private IDataManager _playerData;
	
	private Action _onClose;
	
	public void Show(TrainController.GameResult result, int expBefore, int exp, Action onClose)
	{
		_onClose = onClose;
		gameObject.SetActive(true);
		Experience.ForceSetValue(expBefore);
		// exp is the amount gained, so the counter's target is expBefore plus exp.
		Experience.SetValue(exp + expBefore);
		PassengersCount.Show(result.PassengersLoaded, 0);
		PassedStationsCount.Show(result.StationsPassed, 1);
		RewardCount.Show(result.Reward, 2);
		ClaimButton.Show(0, 3);
		ClaimButton1.Show(0, 3);

		if (result.Reward > 0 && DordevelLocator.getPlugin().IsRewardedVideoLoaded)
		{
			RightPane.SetActive(true);
			// The bonus is rounded up, so a reward of 5 gives a bonus of CeilToInt(2.5) = 3, and
			// the right column shows 8.
			_rewardBonus = Mathf.CeilToInt(result.Reward * 0.5f);
			PassengersCountRight.Show(result.PassengersLoaded, 0);
			PassedStationsCountRight.Show(result.StationsPassed, 1);
			RewardCountRight.Show(result.Reward + _rewardBonus, 2);
			ClaimButtonRight.Show(0, 3);

			ButtonGray.SetActive(true);
			ButtonGreen.SetActive(false);

			Analytics.LogEvent("unity_request", "type", "x2", "bonus", _rewardBonus);
		}
		else
		{
			RightPane.SetActive(false);
			ButtonGray.SetActive(false);
			ButtonGreen.SetActive(true);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClaimButton()
	{
		if (_onClose != null)
		{
			_onClose();
		}
	}

	public void OnBonusClaimButton()
	{
		// Availability is checked again at click time; if no video is ready, the screen closes
		// without a bonus.
		if (DordevelLocator.getPlugin().IsRewardedVideoLoaded)
		{
			Analytics.LogEvent("unity_show", "type", "x2", "bonus", _rewardBonus);
			DordevelLocator.getPlugin().ShowRewardedVideoAd((isCompleted) => 
			{
				if (isCompleted)
				{
					// Coins are credited only for a completed ad; the close callback below runs
					// either way.
					_playerData.SetInt(Params.Coins, _playerData.GetInt(Params.Coins) + _rewardBonus);
				}

				if (_onClose != null)
				{
					_onClose();
				}
			});
		}
		else if (_onClose != null)
		{
			_onClose();
		}
	}
}
