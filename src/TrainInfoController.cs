/*
 * Fills one train card in the selection list with the train's stats, price and lock state, and
 * handles a tap on it. A locked train is unlocked either by a completed rewarded video, when the
 * train allows that, or by paying its coin price from the stored coins. An unlocked train goes
 * straight to the onChoosed callback. The popup, the coin storage and the player data arrive
 * through Zenject injection.
 */
using System;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Zenject;

public class TrainInfoController : MonoBehaviour
{
    public Text Engine;
    public Text Stop;
    public Text Brake;
    public Text Wagon;
    public Text Price;
    public Text Capacity;
    public Image TrainLogo;

    public GameObject LockIconMoney;
    public GameObject PriceLabel;
    public GameObject MarkIcon;
    public GameObject SecondLockImage;
    public GameObject SecondTrainVideoLock;

    private TrainInfo _info;
    private Action<TrainInfo> _onChoosed;
    [Inject]
    private PopupController _popup;
    [Inject]
    private IDataManager _playerData;
    [Inject]
    private PlayerData _player;

    public void Init(TrainInfo info, Action<TrainInfo> onChoosed)
    {
        // A null info keeps the train set by an earlier Init, which lets a card be refreshed with
        // only a new callback.
        if (info != null)
        {
            _info = info;
        }

        _info.ClearBonus();
        _onChoosed = onChoosed;
        bool isOpened = _info.IsUnlocked;
        PriceLabel.SetActive(!isOpened);
        LockIconMoney.SetActive(!isOpened);
        SecondLockImage.SetActive(false);
        
        // A price of exactly 1000000 swaps the coin lock icon for the second lock image.
        if (_info.PriceInCoins == 1000000)
        {
            LockIconMoney.SetActive(false);
            SecondLockImage.SetActive(!isOpened);
        }

        SecondTrainVideoLock.SetActive(_info.CanChooseByVideo() && DordevelLocator.getPlugin().IsRewardedVideoLoaded);
        // The coin lock icon stays only if it was already on and the video lock is off, so at most
        // one of those two shows.
        LockIconMoney.SetActive(LockIconMoney.activeSelf && !SecondTrainVideoLock.activeSelf);

        if (SecondTrainVideoLock.activeSelf)
        {
            Analytics.LogEvent("unity_request", "type", "train2");
        }

        Price.text = _info.PriceInCoins.ToString();
        Engine.text = _info.GetParam(TrainInfo.ParamType.Engine).Value.ToString();
        Stop.text = _info.GetParam(TrainInfo.ParamType.Stop).Value.ToString();
        Brake.text = _info.GetParam(TrainInfo.ParamType.Brakes).Value.ToString();
        // Wagon counts read regular, medium and big, with the last two colored through rich-text
        // tags.
        Wagon.text = string.Format("{0}+<color=#00ff00>{1}</color>+<color=#ff00ff>{2}</color>", _info.GetParam(TrainInfo.ParamType.WagonsRegular).Value, _info.GetParam(TrainInfo.ParamType.WagonsMedium).Value, _info.GetParam(TrainInfo.ParamType.WagonsBig).Value);
        Capacity.text = _info.GetMaxPassengersCount().ToString();
        // The check mark shows whether this train equals the player's current train; MarkTrain can
        // change it later without a full Init.
        MarkIcon.SetActive(_player.GetCurrentTrain().Equals(_info));
        TrainLogo.sprite = _info.Logo;
    }

    public void MarkTrain(bool selected)
    {
        MarkIcon.SetActive(selected);
    }

    public void OnButtonClick()
    {
        Analytics.LogEvent("button_train", "train", _info.Title);
        if (!_info.IsUnlocked)
        {
            if (_info.CanChooseByVideo())
            {
                Analytics.LogEvent("unity_show", "type", "train2");
                // Only a completed video unlocks and selects the train; an incomplete one leaves
                // the card unchanged.
                DordevelLocator.getPlugin().ShowRewardedVideoAd((result) => 
                {
                    if (result)
                    {
                        _info.UnlockByVideo();
                        ChooseTrain();
                    }
                });
            }
            else
            {
                int coins = _playerData.GetInt(Params.Coins);
                if (coins >= _info.PriceInCoins)
                {
                    _info.Unlock();
                    // With 1500 coins and a price of 1000, the train is unlocked, 500 coins are
                    // stored and the train is chosen.
                    _playerData.SetInt(Params.Coins, coins - _info.PriceInCoins);
                    ChooseTrain();
                }
                else
                {
                    _popup.Show(Localizator.s("not_enough_money"));
                }
            }
        }
        else
        {
            ChooseTrain();
        }
    }

    private void ChooseTrain()
    {
        if (_onChoosed != null)
        {
            _onChoosed(_info);
        }
    }
}
