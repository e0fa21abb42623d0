/*
 * A persistent scene singleton that sets up ad placements and analytics from a token set, then
 * forwards show, hide and event calls to per-placement wrappers. Awake keeps the first instance,
 * destroys later duplicates, and optionally runs Init. Init either fetches a fresh queue from the
 * server in a coroutine or goes straight to InitAfterQueueLoaded, which creates a wrapper only for
 * each placement the queue enables. A lazily built QueueParser is the shared source for which
 * networks and placements are on. Public calls check for a null or unloaded wrapper and do nothing
 * in that case, and Update drives the rewarded and banner wrappers each frame.
 */
using IDCheckerInternalDordevel;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Dordevel;
using Dordevel.IDChecker;

public class DordevelPlugin : MonoBehaviour, IDordevel
{
    #region Custom editor

    /// <summary>
    /// When false, nothing is set up until other code calls Init.
    /// </summary>
    [SerializeField] private bool InitAtAwake = true;
    /// <summary>
    /// Amplitude is started only when this is true and the Amplitude token is non-empty.
    /// </summary>
    [SerializeField] private bool InitAmplitude = true;

    [Header("Mediation")]
    [SerializeField] public string QueueURL = "http://mediation.example/adqueue.php";
    [Tooltip("Обновлять id рекламы с сервера в момент запуска приложения (не включает плагины)?")]
    [SerializeField] private bool LoadQueueAtRealtime = true;
    [HideInInspector]
    [SerializeField] private bool ShowDordevelAdsWithoutDelay = false;
    #endregion

    /// <summary>
    /// Built on first use by GetQueueParser; GetQueue later pushes fresh queue tokens into the same
    /// instance.
    /// </summary>
    private QueueParser _queueParser = null;

    private DordevelInterstitialWrapper _interstitial;
    private DordevelBannerWrapper _banner;
    private DordevelRewardedWrapper _rewarded;
    private DordevelAds _dordevelAds;
    /// <summary>
    /// Holds the first instance to reach Awake; any later copy destroys its own GameObject.
    /// </summary>
    private static DordevelPlugin _instance = null;
    /// <summary>
    /// Makes InitAfterQueueLoaded run its setup once, even if Init is called again.
    /// </summary>
    private bool _inited = false;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // Returning here stops the duplicate from adding components or starting a second
            // setup.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        _dordevelAds = gameObject.AddComponent<DordevelAds>();

        if (InitAtAwake)
        {
            Init();
        }
    }

    public void Init()
    {
        if(LoadQueueAtRealtime)
        {
            // The coroutine calls InitAfterQueueLoaded whether the request succeeds or fails, so
            // setup still happens, using the earlier tokens on failure.
            StartCoroutine(GetQueue(InitAfterQueueLoaded));
        }
        else
        {
            InitAfterQueueLoaded();
        }
    }

    IEnumerator GetQueue(Action onComplete)
    {
        // The app's bundle identifier goes out with the request.
        var request = IDCheckerInternalDordevel.Request.GetTokensRequest(QueueURL, Application.bundleIdentifier);

        yield return request.Send();

        // On a network error the body is skipped and the current tokens stay as they were.
        if (!request.isError)
        {
            var json = request.downloadHandler.text;

                if (!string.IsNullOrEmpty(json))
                {
                    var data = IDCheckerInternalDordevel.TokenInformation.ParseJSON(json);

                    if (data != null)
                    {
                        // Makes the parsed reply the shared current token set that
                        // TokenInformation lookups read.
                        IDCheckerInternalDordevel.TokenInformation.CurrentInstance = data;

                        // Updates the parser with the three queue tokens, creating the parser
                        // first if it does not exist yet.
                        GetQueueParser().SetQueueJson(
                            DordevelIDChecker.GetTokenByType(TokenType.Queue_interstitial),
                            DordevelIDChecker.GetTokenByType(TokenType.Queue_banner),
                            DordevelIDChecker.GetTokenByType(TokenType.Queue_rewarded));                        
                    }
                }            
        }
        // Disposed on both the success and the error path.
        request.Dispose();

        // Logged even when the request failed.
        Debug.Log("Queue was loaded");

        if (onComplete != null)
            onComplete();
    }

    public bool IsInterstitialLoaded
    {
        // False before setup, after DisableAds, or when the interstitial placement is off.
        get { return _interstitial != null && _interstitial.IsLoaded; }
    }

    public void InitAfterQueueLoaded()
    {
        if (!_inited)
        {
            // Unity Ads starts only if the queue enables it and its token is non-empty.
            if (GetQueueParser().IsNetworkEnabled(AdNetwork.UnityAds))
            {
                if (!string.IsNullOrEmpty(DordevelIDChecker.GetTokenByType(TokenType.Unity)))
                {
                    UnityEngine.Advertisements.Advertisement.Initialize(DordevelIDChecker.GetTokenByType(TokenType.Unity));
                    Debug.Log("UnityAds begin to load...");
                }
            }

            if (GetQueueParser().IsPlacementEnabled(AdPlacement.Interstitial))
            {
                // OnAdClosedCallback is passed in so that closing an interstitial raises
                // OnInterstitialAdClosed.
                _interstitial = new DordevelInterstitialWrapper(_dordevelAds, OnAdClosedCallback, GetQueueParser().GetInterstitialQueue());
                _interstitial.Load();
            }

            if (GetQueueParser().IsPlacementEnabled(AdPlacement.Banner))
            {
                _banner = new DordevelBannerWrapper(GetQueueParser().GetBannerQueue());                
                _banner.Load();
            }

            if (GetQueueParser().IsPlacementEnabled(AdPlacement.Rewarded))
            {
                _rewarded = new DordevelRewardedWrapper(GetQueueParser().GetRewardedQueue());
                _rewarded.Load();
            }

            if (InitAmplitude)
            {
                if (!string.IsNullOrEmpty(DordevelIDChecker.GetTokenByType(TokenType.Amplitude)))
                {
                    Amplitude.Instance.logging = false;
                    Amplitude.Instance.init(DordevelIDChecker.GetTokenByType(TokenType.Amplitude));
                    Debug.Log("Init amplitude " + DordevelIDChecker.GetTokenByType(TokenType.Amplitude));
                }
            }

            // A disabled placement leaves its wrapper null, and the matching show and IsLoaded
            // members then do nothing or return false.
            _inited = true;
        }
    }

    private void OnAdClosedCallback()
    {
        // With no subscribers the close is ignored.
        if (OnInterstitialAdClosed != null)
            OnInterstitialAdClosed();
    }
    /// <summary>
    /// If called before any tokens are loaded, the parser is built from whatever the token lookups
    /// return at that moment.
    /// </summary>
    public QueueParser GetQueueParser()
    {
        if (_queueParser == null)
        {
            _queueParser = new QueueParser(
                DordevelIDChecker.GetTokenByType(TokenType.Queue_interstitial),
                DordevelIDChecker.GetTokenByType(TokenType.Queue_banner),
                DordevelIDChecker.GetTokenByType(TokenType.Queue_rewarded));
        }

        return _queueParser;
    }

    public bool IsNetworkEnabled(AdNetwork network)
    {
        return GetQueueParser().IsNetworkEnabled(network);
    }

    public bool IsNetworkEnabledFor(AdNetwork network, AdPlacement placement)
    {
        return GetQueueParser().IsNetworkEnabledFor(network, placement);
    }

    public void DisableAds()
    {
        // Dropping the wrappers makes every later show call a no-op; the banner is hidden first
        // because it may already be on screen.
        _rewarded = null;
        _interstitial = null;
        if (_banner != null)
            _banner.Hide();

        _banner = null;
        GetQueueParser().DisableAds();
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    /// <summary>
    /// Raised when an interstitial wrapper reports that its ad closed.
    /// </summary>
    public event Action OnInterstitialAdClosed;

    /// <summary>
    /// Passes the message to whichever of the rewarded and interstitial wrappers exist.
    /// </summary>
    public void onAppLovinEventReceived(string message)
    {
        if (_rewarded != null)
            _rewarded.OnAppLovinEventReceived(message);

        if (_interstitial != null)
            _interstitial.OnAppLovinEventReceived(message);
    }

    public void ShowBanner()
    {
        // Unlike HideBanner, this also requires setup to have finished.
        if (_inited && _banner != null)
            _banner.Show();
    }

    public void HideBanner()
    {
        if (_banner != null)
            _banner.Hide();
    }

    public void ShowInterstitial()
    {
        // A call made while nothing is loaded is ignored, with no retry and no callback.
        if (_interstitial != null && _interstitial.IsLoaded)
            _interstitial.Show(null);
    }

    /// <summary>
    /// Same as the overload above, but passes the networks to skip on to the wrapper.
    /// </summary>
    public void ShowInterstitial(AdNetwork[] exclude)
    {
        if (_interstitial != null && _interstitial.IsLoaded)
            _interstitial.Show(exclude);
    }

    public bool IsRewardedVideoLoaded
    {
        get { return _rewarded != null && _rewarded.IsLoaded; }
    }

    public bool IsRewardedVideoShowing
    {
        get { return _rewarded != null && _rewarded.IsShowing; }
    }

    public void ShowRewardedVideoAd(Action<bool> callback)
    {
        // When no rewarded ad is loaded, the callback is never invoked, so callers waiting on it
        // must check IsRewardedVideoLoaded first.
        if (_rewarded != null && _rewarded.IsLoaded)
            _rewarded.Show(callback);
    }

    public void LoadButton(Action<DordevelButton> onButtonLoadedCallback)
    {
        // Relies on the DordevelAds component that Awake adds.
        _dordevelAds.LoadButton(onButtonLoadedCallback);
    }

    /// <summary>
    /// These overloads pass one to five string parameters straight through to DordevelAds.
    /// </summary>
    public void SendEvent(string p1)
    {
        _dordevelAds.SendEvent(p1);
    }

    public void SendEvent(string p1, string p2)
    {
        _dordevelAds.SendEvent(p1, p2);
    }

    public void SendEvent(string p1, string p2, string p3)
    {
        _dordevelAds.SendEvent(p1, p2, p3);
    }

    public void SendEvent(string p1, string p2, string p3, string p4)
    {
        _dordevelAds.SendEvent(p1, p2, p3, p4);
    }

    public void SendEvent(string p1, string p2, string p3, string p4, string p5)
    {
        _dordevelAds.SendEvent(p1, p2, p3, p4, p5);
    }

    private void Update()
    {
        // The rewarded wrapper is polled with no time value, while the banner receives the frame's
        // deltaTime.
        if (_rewarded != null)
            _rewarded.OnUpdate();

        if (_banner != null)
            _banner.OnUpdate(Time.deltaTime);
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }
}
