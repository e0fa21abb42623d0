/*
 * Tracks which queued networks hold a ready interstitial and shows the first ready one in queue
 * order. Load requests an ad from Facebook and AppLovin unless one is already held. Readiness
 * comes from Facebook's load callback or from AppLovin's LOADEDINTER message passed in through
 * OnAppLovinEventReceived. A close, from Facebook's callback or HIDDENINTER, requests the next ad
 * and then runs the closed action.
 */
using System;
using System.Collections.Generic;
using AudienceNetwork;
using IDCheckerInternalDordevel;

namespace Dordevel
{
    /// <summary>
    /// Interstitials from AppLovin and Facebook in queue order; each show goes out as an event and
    /// each closed ad loads again.
    /// </summary>
    public class DordevelInterstitialWrapper
    {
        private readonly DordevelAds _ads;
        private readonly Action _onClosed;
        private readonly List<AdNetwork> _queue;
        /// <summary>
        /// Networks holding a ready ad; repeated load events add each network once, and IsLoaded is
        /// true while any is held.
        /// </summary>
        private readonly HashSet<AdNetwork> _loaded = new HashSet<AdNetwork>();
        /// <summary>
        /// Stays null unless Facebook is queued; Facebook can only enter _loaded through this ad's
        /// load callback.
        /// </summary>
        private readonly InterstitialAd _facebook;

        public DordevelInterstitialWrapper(DordevelAds ads, Action onClosed, List<AdNetwork> queue)
        {
            _ads = ads;
            _onClosed = onClosed;
            _queue = queue;
            if (queue.Contains(AdNetwork.Facebook))
            {
                _facebook = new InterstitialAd(TokenInformation.GetTokenByName("facebook"));
                _facebook.InterstitialAdDidLoad = () => _loaded.Add(AdNetwork.Facebook);
                _facebook.InterstitialAdDidClose = Closed;
            }
        }

        public bool IsLoaded
        {
            get { return _loaded.Count > 0; }
        }

        public void Load()
        {
            if (_facebook != null && !_loaded.Contains(AdNetwork.Facebook))
                _facebook.LoadAd();

            if (_queue.Contains(AdNetwork.AppLovin) && !_loaded.Contains(AdNetwork.AppLovin))
                AppLovin.PreloadInterstitial();
        }

        /// <summary>
        /// Shows the first loaded network of the queue that is not excluded (exclude may be null).
        /// </summary>
        public void Show(AdNetwork[] exclude)
        {
            // Example: queue [Facebook, AppLovin], both loaded, exclude [Facebook] gives index 1,
            // so AppLovin shows.
            var i = _queue.FindIndex(n => _loaded.Contains(n) && (exclude == null || Array.IndexOf(exclude, n) < 0));
            if (i < 0)
                return;

            var network = _queue[i];
            // The network leaves the ready set before showing, so a second Show during the ad
            // cannot pick the same ad again.
            _loaded.Remove(network);
            _ads.SendEvent("interstitial_show", network.ToString());
            if (network == AdNetwork.Facebook)
                _facebook.Show();
            else
                AppLovin.ShowInterstitial();
        }

        public void OnAppLovinEventReceived(string message)
        {
            if (message == "LOADEDINTER")
                _loaded.Add(AdNetwork.AppLovin);
            else if (message == "HIDDENINTER")
                Closed();
        }

        private void Closed()
        {
            // The next ad is requested first, then the closed action runs; with no action set,
            // only the reload happens.
            Load();
            if (_onClosed != null)
                _onClosed();
        }
    }
}
