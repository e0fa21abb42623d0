/*
 * Keeps the networks that have a rewarded video ready, shows the first in queue order and reports
 * once whether the reward was earned. Unity Ads readiness is polled in OnUpdate, while AppLovin's
 * arrives as LOADEDREWARDED through OnAppLovinEventReceived. REWARDAPPROVED marks the reward and
 * HIDDENREWARDED ends the show. Only one show runs at a time: IsShowing blocks Show until Finish
 * clears it, reloads and calls the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

namespace Dordevel
{
    /// <summary>
    /// Rewarded videos from Unity Ads and AppLovin in queue order; the callback gets true only for
    /// a completed video.
    /// </summary>
    public class DordevelRewardedWrapper
    {
        private const string UnityPlacement = "rewardedVideo";
        private readonly List<AdNetwork> _queue;
        private readonly HashSet<AdNetwork> _loaded = new HashSet<AdNetwork>();
        private Action<bool> _callback;
        private bool _rewarded;

        public DordevelRewardedWrapper(List<AdNetwork> queue)
        {
            _queue = queue;
        }

        public bool IsLoaded
        {
            get { return _loaded.Count > 0; }
        }

        public bool IsShowing { get; private set; }

        public void Load()
        {
            if (_queue.Contains(AdNetwork.UnityAds) && !_loaded.Contains(AdNetwork.UnityAds))
                Advertisement.Load(UnityPlacement);

            if (_queue.Contains(AdNetwork.AppLovin) && !_loaded.Contains(AdNetwork.AppLovin))
                AppLovin.LoadRewardedInterstitial();
        }

        /// <summary>
        /// Unity Ads raises no load event, so its readiness is polled.
        /// </summary>
        public void OnUpdate()
        {
            // While a video is showing, the Unity placement is not marked ready again.
            if (!IsShowing && _queue.Contains(AdNetwork.UnityAds) && Advertisement.IsReady(UnityPlacement))
                _loaded.Add(AdNetwork.UnityAds);
        }

        public void Show(Action<bool> callback)
        {
            // With a show already running or no network ready, nothing happens and this callback
            // is never called.
            var i = _queue.FindIndex(_loaded.Contains);
            if (IsShowing || i < 0)
                return;

            var network = _queue[i];
            _loaded.Remove(network);
            _callback = callback;
            // Reset so an approval from an earlier video does not carry over.
            _rewarded = false;
            IsShowing = true;
            if (network == AdNetwork.UnityAds)
                Advertisement.Show(UnityPlacement, new ShowOptions { resultCallback = r => Finish(r == ShowResult.Finished) });
            else
                AppLovin.ShowRewardedInterstitial();
        }

        public void OnAppLovinEventReceived(string message)
        {
            // REWARDAPPROVED comes before the hide and is held in _rewarded until then; a hide
            // while no show is running is ignored.
            if (message == "LOADEDREWARDED")
                _loaded.Add(AdNetwork.AppLovin);
            else if (message == "REWARDAPPROVED")
                _rewarded = true;
            else if (message == "HIDDENREWARDED" && IsShowing)
                Finish(_rewarded);
        }

        private void Finish(bool completed)
        {
            // The callback is taken and cleared before IsShowing drops, so it runs once, and a new
            // Show can already start inside it.
            var callback = _callback;
            _callback = null;
            IsShowing = false;
            Load();
            if (callback != null)
                callback(completed);
        }
    }
}
