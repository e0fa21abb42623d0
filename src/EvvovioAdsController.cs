/*
 * Drives a test screen whose button handlers call the plugin from DordevelLocator.getPlugin() and
 * write each outcome into textField. Start subscribes to the interstitial-closed event and
 * initialises the plugin, and OnDestroy removes that subscription. LoadButton works in two steps:
 * the first call asks the plugin to load a button, whose callback stores it and fills the text,
 * image and label; later calls run the stored button's Action instead. The banner flag is static,
 * so it keeps its value across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Dordevel;

public class EvvovioAdsController : MonoBehaviour
{
    public Text textField;
    public Text buttonText;
    public Image image;

    static bool _isBannerShown = true;

    private DordevelButton _button;

    void Start()
    {
        // Subscribe before Init so a close fired during setup is not missed; OnDestroy
        // unsubscribes.
        DordevelLocator.getPlugin().OnInterstitialAdClosed += DordevelAds_AdClosed;
        DordevelLocator.getPlugin().Init();
    }

    void OnDestroy()
    {
        DordevelLocator.getPlugin().OnInterstitialAdClosed -= DordevelAds_AdClosed;
    }

    private void EvvovioAds_ButtonLoaded(DordevelButton button)
    {
        _button = button;
        textField.text = _button.Text;
        var texture = _button.Texture;
        // A button without a texture leaves the image's current sprite in place.
        if (texture != null)
        {
            // The rectangle covers the whole texture and the pivot of 0.5, 0.5 centres the sprite.
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            image.sprite = sprite;
        }
        buttonText.text = "Run";
    }

    private void DordevelAds_AdClosed()
    {
        textField.text = "AdClosed";
    }

    public void ShowAd()
    {
        DordevelLocator.getPlugin().ShowInterstitial();
    }

    public void ToggleBanned()
    {
        // The flag starts true, so the first toggle hides the banner and shows "Banner: False".
        _isBannerShown = !_isBannerShown;
        if(_isBannerShown)
            DordevelLocator.getPlugin().ShowBanner();
        else
            DordevelLocator.getPlugin().HideBanner();
        textField.text = "Banner: " + _isBannerShown;
    }

    public void LoadButton()
    {
        if(_button != null)
            _button.Action();
        else
            DordevelLocator.getPlugin().LoadButton(EvvovioAds_ButtonLoaded);
    }

    public void ShowUnity()
    {
        DordevelLocator.getPlugin().ShowRewardedVideoAd((result) =>
        {
            Debug.Log("Rewarded ads rewarded result: " + result);
            textField.text = "Rewarded: " + result;
        });
    }

    public void SendEvent()
    {
        DordevelLocator.getPlugin().SendEvent("test1");
        DordevelLocator.getPlugin().SendEvent("test1", "test2");
        DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3");
        DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3", "test4");
        DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3", "test4", "test5");
        textField.text = "Events sent";
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("DordevelAdsTestScene2");
    }
}
