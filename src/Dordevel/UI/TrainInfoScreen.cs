/*
 * Runs the train upgrade screen, which lists the current train's parameters, shows the coin
 * balance and offers rewarded videos for coins or upgrades. Show may skip the screen and go
 * straight to GameScreen. Otherwise it fills the param rows from the children of ParamsParent and
 * wires each row. A call with null args counts as a fresh opening: it may show an interstitial,
 * fades the panel in, clears the train bonus and grants one random row a bonus. Reward and upgrade
 * callbacks call Show again with a non-null array, which only refreshes the values. The static
 * counters persist across openings for the whole run.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

namespace Dordevel.UI
{
    public class TrainInfoScreen : AbstractScreen
    {
        /// <summary>
        /// Static so it survives between openings; its parity decides whether a fresh opening shows
        /// an interstitial.
        /// </summary>
        private static int adCounter = 0;
        /// <summary>
        /// Static so the first-session jump to GameScreen happens once per run, not on every Show.
        /// </summary>
        private static bool _isFirstTimeScreenOpened = true;
        
        /// <summary>
        /// Coins credited for each completed rewarded video from OnAddCoinsButton.
        /// </summary>
        public const int REWARD = 500;
        public const int MAX_VIDEO_AD_COUNT = 3;

        public Text Coins;

        public CanvasGroup InfosCanvas;

        public Transform ParamsParent;

        public GameObject AddCoinsButton;

        private TrainInfo _info;

        /// <summary>
        /// Filled by CacheParams in child order of ParamsParent; entry i is paired with
        /// PARAM_ORDER[i].
        /// </summary>
        private TrainParamController[] Params;

        /// <summary>
        /// Position here must match the order of the param rows under ParamsParent.
        /// </summary>
        private static readonly TrainInfo.ParamType[] PARAM_ORDER = new TrainInfo.ParamType[]
        {
            TrainInfo.ParamType.Engine, TrainInfo.ParamType.Stop, TrainInfo.ParamType.Brakes, TrainInfo.ParamType.WagonsRegular,
            TrainInfo.ParamType.WagonsMedium, TrainInfo.ParamType.WagonsBig
        };

        [Inject]
        private TrainCollection _collection;

        [Inject]
        private PlayerData _player;

        /// <summary>
        /// Static count of completed coin videos; the add-coins button stays hidden once it reaches
        /// MAX_VIDEO_AD_COUNT.
        /// </summary>
        private static int _videoAdShown = 0;

        private void Awake()
        {
            // Updates the coin label whenever the coins value changes, including the REWARD
            // credited after a video.
            _playerData.AddOnParamChangedCallback((key, value) =>
            {
                if (Coins != null)
                {
                    if (key == Data.Params.Coins.ToString())
                    {
                        Coins.text = ((int) value).ToString();
                    }
                }
            });
        }

        public override void Show(object[] args)
        {
            _info = _player.GetCurrentTrain();

            if (_player.IsFirstSession() && _isFirstTimeScreenOpened)
            {
                _isFirstTimeScreenOpened = false;
                _controller.GoToScreen<GameScreen>(this, _info);
                return;
            }

            if (_info.IsUnlockedByVideo)
            {
                _controller.GoToScreen<GameScreen>(this, _info);
                return;
            }

            base.Show(args);

            CacheParams();

            // Refresh calls from the reward and upgrade callbacks pass an array, so only an
            // outside opening with null args takes the fresh-opening path.
            var isFirstTimeScreenOpened = args == null;

            if (isFirstTimeScreenOpened)
            {
                // The counter starts at 0, so openings 1, 3, 5 show no ad and openings 2, 4, 6
                // show one.
                if (adCounter % 2 != 0)
                {
                    DordevelLocator.getPlugin()
                        .ShowInterstitial(new[] {AdNetwork.Facebook});
                }

                adCounter++;

                InfosCanvas.alpha = 0.0F;
                InfosCanvas.DOFade(1, 1.0F).Play();

                _info.ClearBonus();
            }

            var coins = _playerData.GetInt(Data.Params.Coins);
            Coins.text = coins.ToString();

            // The button appears only when a rewarded video is loaded and fewer than 3 coin videos
            // have been watched.
            AddCoinsButton.SetActive(
                DordevelLocator.getPlugin().IsRewardedVideoLoaded &&
                _videoAdShown < MAX_VIDEO_AD_COUNT);

            Debug.Log("AddCoinsButton " + AddCoinsButton.activeSelf + " " + DordevelLocator.getPlugin().IsRewardedVideoLoaded);
            if (AddCoinsButton.activeSelf)
            {
                Analytics.LogEvent("unity_request", "type", "add_coins_train_info");
            }
            
            SetVideoBonusesActions(isFirstTimeScreenOpened, coins);
        }

        public void ButtonBack()
        {
            OnBackPressed();
        }

        public void OnNextButton()
        {
            _controller.GoToScreen<GameScreen>(this, _info);
        }

        public void OnAddCoinsButton()
        {
            Analytics.LogEvent("unity_show", "type", "add_coins_train_info");
            
            // Hidden before the video starts; the Show call after a successful reward decides
            // again whether it reappears.
            AddCoinsButton.SetActive(false);
            DordevelLocator.getPlugin().ShowRewardedVideoAd(result =>
            {
                if (result)
                {
                    _videoAdShown++;
                    var coins = _playerData.GetInt(Data.Params.Coins);
                    _playerData.SetInt(Data.Params.Coins, coins + REWARD);
                    // A non-null array refreshes the coins, button and rows without repeating the
                    // fresh-opening steps.
                    Show(new object[] { true });
                }
            });
        }

        private void SetVideoBonusesActions(bool isFirstTimeScreenOpened, int coins)
        {
            // Min keeps the loop in range if the number of rows and PARAM_ORDER differ.
            for (var i = 0; i < Mathf.Min(PARAM_ORDER.Length, Params.Length); i++)
            {
                var param = _info.GetParam(PARAM_ORDER[i]);
                var price = param.GetPrice();
                Params[i].Init(param, coins, () => { Show(new object[] { true }); });
                // The video-upgrade option appears only when the price is more than the coins,
                // e.g. price 800 with 500 coins.
                Params[i].SetCanUpgradeByVideo(price > coins && DordevelLocator.getPlugin().IsRewardedVideoLoaded);
            }

            // Random.Range with ints excludes the upper bound, so any row below its max value can
            // be picked and the index stays in range.
            var belowMax = Params.Where(p => p.GetParam() != null && p.GetParam().Value < p.GetParam().MaxValue).ToArray();
            if (isFirstTimeScreenOpened && belowMax.Length > 0)
                belowMax[Random.Range(0, belowMax.Length)].SetCanAddBonus();
        }

        protected override void OnBackPressed()
        {
            _controller.GoToScreen<MapScreen>(this);
        }

        private void CacheParams()
        {
            // The cache is rebuilt only when the child count changes.
            if (Params != null && Params.Length == ParamsParent.childCount)
            {
                return;
            }

            Params = new TrainParamController[ParamsParent.childCount];
            var i = 0;
            foreach (Transform param in ParamsParent)
            {
                Params[i] = param.GetComponent<TrainParamController>();
                i++;
            }
        }
    }
}
