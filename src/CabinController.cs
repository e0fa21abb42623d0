/*
 * Drives a train cab's dashboard UI. It mirrors a TrainController's speed, doors and distance on
 * dials, lights and counters, and it passes button, slider and joystick input back to that train.
 * Update reads _train every frame, so Init has to run first; Init resets lights, texts and tweens,
 * registers a coin-change callback on its first call, and ends by toggling the doors. Coin changes
 * arrive through OnDataChanged, which flashes the money counter red when the value drops. Hint
 * images pulse with looping DOTween colour tweens, and SoundSuffix lets each cab variant play its
 * own clips, which OnDisable stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dordevel;
using Zenject;

public class CabinController : MonoBehaviour
{
    public Image DoorHint;
    public Image HandlerHint;
    public GameObject StopLight;
    public GameObject PassedLight;
    public GameObject PlaceStopLight;
    public GameObject StopSign;
    public GameObject DoorRedLight;
    public GameObject DoorGreenLight;
    public Text MonitorText;
    public Text WagonsText;
    public TextCounterView MoneyText;
    public TextCounterView PassengersText;
    public TextCounterView DistanceSpeedText;
    public TextCounterView AllPassengersText;
    public RectTransform WiperLeft;
    public RectTransform WiperRight;
    public RectTransform SpeedometerArrow;
    public RectTransform TahometerArrow;
    public Slider SpeedSlider;
    public Texture2D ShareTexture;
    public string ForTrainId = "Train1";
    public string SoundSuffix = "1";

    [Inject] private IDataManager _playerData;
    [Inject] private ShareController _sharer;
    [Inject] private SoundManager _sound;

    private TrainInfo _info;
    private TrainController _train;

    private Sequence _wiperTween;

    private bool _isSpeedMoving;
    private Coroutine _doorHintCoroutine;
    private Coroutine _handlerHintCoroutine;
    private Tween _doorHintTween;
    private Tween _handlerHintTween;

    private bool _isDelayedShow;

    private Color _displayStartColor;
    private string _nextText;

    public void Init(TrainInfo info, TrainController train)
    {
        // The callback is registered only while _info is still null, which is true only on the
        // first Init, so repeated Inits do not add the handler twice.
        if (_info == null)
            _playerData.AddOnParamChangedCallback(OnDataChanged);
        _info = info;
        _train = train;
        MonitorText.gameObject.SetActive(false);
        StopLight.SetActive(false);
        PassedLight.SetActive(false);
        PlaceStopLight.SetActive(false);
        HideStopSign();
        int wagons1 = _info.GetParam(TrainInfo.ParamType.WagonsRegular).ValueWithBonus;
        int wagons2 = _info.GetParam(TrainInfo.ParamType.WagonsMedium).ValueWithBonus;
        int wagons3 = _info.GetParam(TrainInfo.ParamType.WagonsBig).ValueWithBonus;
        // For example, 3 regular, 1 medium and 0 big wagons display as "3+1+0".
        WagonsText.text = string.Format("{0}+{1}+{2}", wagons1, wagons2, wagons3);

        // With the pivot at the bottom-right corner, the rotations in OnButtonWiper swing each
        // wiper around that corner.
        WiperLeft.pivot = new Vector2(1, 0);
        WiperRight.pivot = new Vector2(1, 0);

        SpeedSlider.value = 0;
        MoneyText.ForceSetValue(_playerData.GetInt(Data.Params.Coins));
        DistanceSpeedText.ForceSetValue(0);

        // A running wiper sequence is switched off through the toggle, which also returns the
        // wipers to rest and stops their sound.
        if (_wiperTween != null)
            OnButtonWiper();
        StopAllCoroutines();
        ShowDelayedDoorHint();
        DoorHint.gameObject.SetActive(false);
        HandlerHint.gameObject.SetActive(false);
        
        // Stored as the normal text colour that the red money flash in OnDataChanged fades back
        // to.
        _displayStartColor = WagonsText.color;
        
        // Toggling the doors here also hides the door hint and stops its pending delay coroutine.
        OnButtonDoors();
    }

    /// <summary>
    /// Waits the given number of seconds in scaled time, then runs the action once; if the
    /// coroutine is stopped first, the action never runs.
    /// </summary>
    private IEnumerator Delay(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    public void ShowStopSign()
    {
        StopSign.SetActive(true);
    }

    public void HideStopSign()
    {
        StopSign.SetActive(false);
    }

    public void ShowDoorHint()
    {
        DoorHint.gameObject.SetActive(true);
        DoorHint.color = Color.white;
        if (_doorHintTween != null)
            _doorHintTween.Kill();
        // Any earlier pulse is killed first so that repeated calls do not stack tweens; the loop
        // count of -1 yo-yos alpha between 1 and 0.5 every half second, indefinitely.
        _doorHintTween = DoorHint.DOColor(new Color(1, 1, 1, 0.5f), 0.5f).SetLoops(-1, LoopType.Yoyo).Play();
    }

    public void ShowDelayedDoorHint()
    {
        if (_doorHintCoroutine != null)
            StopCoroutine(_doorHintCoroutine);
        _doorHintCoroutine = StartCoroutine(Delay(5, () =>
        {
            ShowDoorHint();
            // The handle is cleared once the hint shows, so OnButtonDoors does not try to stop a
            // finished coroutine.
            _doorHintCoroutine = null;
        }));
    }

    public void ShowHandlerHint()
    {
        HandlerHint.color = Color.white;
        HandlerHint.gameObject.SetActive(true);
        if (_handlerHintTween != null)
            _handlerHintTween.Kill();
        _handlerHintTween = HandlerHint.DOColor(new Color(1, 1, 1, 0.5f), 0.5f).SetLoops(-1, LoopType.Yoyo).Play();
    }

    /// <summary>
    /// Handles only the coins key, and the value is cast to int, so it must arrive as a boxed int.
    /// </summary>
    public void OnDataChanged(string key, object value)
    {
        if (key == Data.Params.Coins.ToString())
        {
            // A new value below the one shown means coins were spent or fined: the text turns red
            // and fades back to the start colour over 2 seconds.
            if (MoneyText.GetValue() > (int)value)
            {
                MoneyText.GetComponent<Text>().color = Color.red;
                MoneyText.GetComponent<Text>().DOColor(_displayStartColor, 2).Play();
            }
            
            MoneyText.SetValue((int)value);
        }
    }

    public void SetPassengersText(int value)
    {
        PassengersText.SetValue(value);
    }

    public void SetAllPassengersText(int value)
    {
        AllPassengersText.SetValue(value);
    }

    public void SetDistance(float value)
    {
        DistanceSpeedText.ForceSetValue(Mathf.RoundToInt(value));
    }

    /// <summary>
    /// A timed message (time &gt; 0) takes priority: while _isDelayedShow is set, untimed messages
    /// are ignored until ClearText runs. CancelInvoke drops any earlier pending ClearText, so the
    /// newest timed message gets its full duration.
    /// </summary>
    public void ShowText(string text, float time = 0)
    {
        MonitorText.gameObject.SetActive(true);
        if (time > 0f)
        {
            _isDelayedShow = true;

            MonitorText.text = text;
            CancelInvoke();
            Invoke("ClearText", time);
        }
        else
        {
            if (_isDelayedShow)
                return;

            MonitorText.text = text;
        }
    }

    private void ClearText()
    {
        _isDelayedShow = false;
        MonitorText.text = string.Empty;
    }

    public void OnButtonBeep()
    {
        _train.OnBeepClicked();
        _sound.Play("beep" + SoundSuffix);
    }

    /// <summary>
    /// On the first call, builds an endless linear yo-yo sequence that turns both wipers to -70
    /// degrees in 0.63 s each way, then plays the wiper and switch sounds. The next call turns the
    /// wipers off.
    /// </summary>
    public void OnButtonWiper()
    {
        if (_wiperTween == null)
        {
            _wiperTween = DOTween.Sequence();
            _wiperTween.Append(WiperLeft.DORotate(new Vector3(0, 0, -70), 0.63f))
                .Join(WiperRight.DORotate(new Vector3(0, 0, -70), 0.63f))
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo)
                .Play();
            _sound.Play("wiper" + SoundSuffix, true);
            _sound.Play("wiperon");
        }
        else
        {
            // Kill(true) completes the sequence before killing it; a separate 0.5 s tween then
            // brings both wipers back to zero rotation.
            _wiperTween.Kill(true);
            _wiperTween = null;
            Sequence seq = DOTween.Sequence();
            seq.Append(WiperLeft.DORotate(Vector3.zero, 0.5f))
                .Join(WiperRight.DORotate(Vector3.zero, 0.5f))
                .Play();
            _sound.Stop("wiper" + SoundSuffix);
        }
    }

    public void OnButtonDoors()
    {
        DoorHint.gameObject.SetActive(false);
        if (_doorHintCoroutine != null)
        {
            StopCoroutine(_doorHintCoroutine);
            _doorHintCoroutine = null;
        }

        _train.TryToggleDoors();
    }

    public void SetDoorsState(bool isOpen)
    {
        DoorRedLight.SetActive(!isOpen);
        DoorGreenLight.SetActive(isOpen);
    }

    public void OnButtonStop()
    {
        // The fine is charged with coins clamped at zero (30 coins and a fine of 50 leave 0), then
        // target speed 0 is requested with the flag true.
        int fine = _train.GetFineValue();
        int coins = _playerData.GetInt(Data.Params.Coins);
        _playerData.SetInt(Data.Params.Coins, Mathf.Max(0, coins - fine));
        _train.SetTargetSpeed(0, true);
        _sound.Play("stopsignal");
    }

    public void OnButtonShare()
    {
        _sharer.ShareWithTexture(string.Format(Localizator.s("share_text", SystemLanguage.Unknown),
            AllPassengersText.GetValue()), ShareTexture);
    }

    public void OnJoystickMoved(float value)
    {
        // Joystick input changes the speed only while the slider is held, as tracked by the
        // pointer-down and pointer-up handlers; releasing the slider sets the target speed back to
        // 0.
        if (_isSpeedMoving)
        {
            _train.SetTargetSpeed(value, false);
            HandlerHint.gameObject.SetActive(false);
        }
    }

    public void OnSliderPointerDown(BaseEventData e)
    {
        _isSpeedMoving = true;
    }

    public void OnSliderPointerUp(BaseEventData e)
    {
        _isSpeedMoving = false;
        _train.SetTargetSpeed(0, false);
    }

    private void Update()
    {
        // Speedometer angle is current speed × GetMaxSpeedRelative × 270 degrees, turning
        // clockwise. The tachometer uses speed² × 230 plus integer jitter from -5 to 4, so a speed
        // of 0.5 gives about -57.5 degrees. The slider follows the train only while it is not
        // being dragged.
        SpeedometerArrow.localEulerAngles =
            new Vector3(0, 0, -_train.GetCurrentSpeed() * _train.GetMaxSpeedRelative() * 270);
        TahometerArrow.localEulerAngles = new Vector3(0, 0,
            -Mathf.Pow(_train.GetCurrentSpeed(), 2) * 230 + UnityEngine.Random.Range(-5, 5));
        if (!_isSpeedMoving)
            SpeedSlider.value = _train.GetCurrentSpeed();
    }

    private void OnDisable()
    {
        // Stops every sound this controller can start.
        _sound.Stop("stopsignal");
        _sound.Stop("wiper" + SoundSuffix);
        _sound.Stop("wiperon");
        _sound.Stop("beep" + SoundSuffix);
    }
}
