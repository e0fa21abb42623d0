// Stands in for the ad SDKs (Unity Ads, AppLovin, Facebook Audience Network): what the plug-in's
// wrappers call. Loads and shows end on the next frame; only a test makes the next load fail
// (FailNextLoad) or the next video end skipped (SkipNextVideo).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The SDKs' state and deferred work; Host.Reset destroys it.</summary>
internal class AdSdks : MonoBehaviour
{
    private static AdSdks _current;
    public readonly HashSet<string> Ready = new HashSet<string>();
    public string GameId, Listener;
    public bool Banner;

    public static AdSdks Current
    {
        get
        {
            if (_current == null)
            {
                var go = new GameObject("AdSdks");
                DontDestroyOnLoad(go);
                _current = go.AddComponent<AdSdks>();
            }
            return _current;
        }
    }

    public static void NextFrame(Action action)
    {
        Current.StartCoroutine(After(action));
    }

    public static bool Take(ref bool flag)
    {
        var value = flag;
        flag = false;
        return value;
    }

    private static IEnumerator After(Action action)
    {
        yield return null;
        action();
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool FailNextLoad, SkipNextVideo;
        /// <summary>Stub-only: what Initialize was handed.</summary>
        public static string GameId => AdSdks.Current.GameId;

        public static void Initialize(string gameId) => AdSdks.Current.GameId = gameId;

        public static void Load(string placementId)
        {
            var fail = AdSdks.Take(ref FailNextLoad) || GameId == null;
            AdSdks.NextFrame(() => { if (!fail) AdSdks.Current.Ready.Add(placementId); });
        }

        public static bool IsReady(string placementId) => AdSdks.Current.Ready.Contains(placementId);

        public static void Show(string placementId, ShowOptions options)
        {
            var result = !AdSdks.Current.Ready.Remove(placementId) ? ShowResult.Failed
                : AdSdks.Take(ref SkipNextVideo) ? ShowResult.Skipped : ShowResult.Finished;
            AdSdks.NextFrame(() => options.resultCallback(result));
        }
    }
}

public static class AppLovin
{
    public static bool FailNextLoad, SkipNextVideo;
    /// <summary>Stub-only: whether the banner is on screen.</summary>
    public static bool BannerShown => AdSdks.Current.Banner;

    public static void SetUnityAdListener(string gameObjectName) => AdSdks.Current.Listener = gameObjectName;
    public static void PreloadInterstitial() => Load("INTER");
    public static void ShowInterstitial() => Send("HIDDENINTER");
    public static void LoadRewardedInterstitial() => Load("REWARDED");
    public static void ShowAd() => AdSdks.Current.Banner = !AdSdks.Take(ref FailNextLoad);
    public static void HideAd() => AdSdks.Current.Banner = false;

    public static void ShowRewardedInterstitial()
    {
        if (AdSdks.Take(ref SkipNextVideo))
            Send("HIDDENREWARDED");
        else
            Send("REWARDAPPROVED", "HIDDENREWARDED");
    }

    private static void Load(string kind)
    {
        Send(AdSdks.Take(ref FailNextLoad) ? "LOAD" + kind + "FAILED" : "LOADED" + kind);
    }

    /// <summary>As the SDK does, to the listener object's onAppLovinEventReceived.</summary>
    private static void Send(params string[] messages)
    {
        var listener = AdSdks.Current.Listener;
        AdSdks.NextFrame(() =>
        {
            foreach (var message in messages)
                GameObject.Find(listener)?.SendMessage("onAppLovinEventReceived", message);
        });
    }
}

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        public static bool FailNextLoad;
        public Action InterstitialAdDidLoad, InterstitialAdDidClose;

        /// <summary>
        /// The placement id is ignored in this stub, while the Audience Network SDK loads the ad
        /// for that placement.
        /// </summary>
        public InterstitialAd(string placementId) { }

        public void LoadAd()
        {
            var fail = AdSdks.Take(ref FailNextLoad);
            AdSdks.NextFrame(() => { if (!fail) InterstitialAdDidLoad(); });
        }

        public void Show() => AdSdks.NextFrame(() => InterstitialAdDidClose());
    }
}
