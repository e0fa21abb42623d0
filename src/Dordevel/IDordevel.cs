/*
 * Declares what the plug-in offers the game: interstitials, with or without a list of networks to
 * exclude, a banner to show and hide, rewarded videos reporting through a bool callback, a promo
 * button and events of one to five strings.
 */
using System;

namespace Dordevel
{
    /// <summary>
    /// The plug-in as the game reaches it through DordevelLocator.getPlugin().
    /// </summary>
    public interface IDordevel
    {
        event Action OnInterstitialAdClosed;
        bool IsRewardedVideoLoaded { get; }
        void Init();
        void ShowInterstitial();
        void ShowInterstitial(AdNetwork[] exclude);
        void ShowBanner();
        void HideBanner();
        void ShowRewardedVideoAd(Action<bool> callback);
        void LoadButton(Action<DordevelButton> onButtonLoadedCallback);
        void SendEvent(string p1);
        void SendEvent(string p1, string p2);
        void SendEvent(string p1, string p2, string p3);
        void SendEvent(string p1, string p2, string p3, string p4);
        void SendEvent(string p1, string p2, string p3, string p4, string p5);
    }
}
