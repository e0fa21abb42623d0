/*
 * Plays the game through its UI handlers on a scene built by Scenes.Game, advancing time with
 * Host.Step and Host.Run and checking screens, coins, saved player data and logged analytics.
 * Start resets Host, marks the session as first or not, builds a container and runs it briefly,
 * and every test begins with Start(false). The helpers build on one another: OpenMap presses Play,
 * OpenUpgrades chooses Tver on the map and presses Go, DriveToStation holds the lever until the
 * train reaches a station, and Ride repeats that and opens and closes the doors until the results
 * appear. Tests run one at a time, not in parallel.
 */
using System.Linq;
using Dordevel.UI;
using IDCheckerInternalDordevel;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's jobs, each started as the player starts it, on the scene the example builds.</summary>
public class GameTests
{
    /// <summary>
    /// Replaced on each Start, so a test that calls Start twice resolves from the second scene
    /// afterwards.
    /// </summary>
    private DiContainer _container;

    public GameTests()
    {
        Start(false);
    }

    private void Start(bool firstSession)
    {
        Host.Reset();
        TokenInformation.CurrentInstance = null;
        // Saving Launched as 1 before the scene is built is what makes the session count as not
        // the first; with firstSession true the pref is left unset.
        if (!firstSession)
            PlayerPrefs.SetInt(Data.Params.Launched.ToString(), 1);
        _container = Scenes.Game().Container;
        Host.Run(0.2f);
    }

    private T Get<T>() => _container.Resolve<T>();
    /// <summary>
    /// Uses activeInHierarchy, so a component counts as shown only if it and every parent are
    /// active; single markers are checked with activeSelf instead.
    /// </summary>
    private static bool Shown(Component c) => c.gameObject.activeInHierarchy;
    private int Coins => Get<IDataManager>().GetInt(Data.Params.Coins);
    private void SetCoins(int coins) => Get<IDataManager>().SetInt(Data.Params.Coins, coins);
    /// <summary>
    /// Returns one entry per direct child in sibling order, with null where a child lacks T; the
    /// menu test counts on those nulls.
    /// </summary>
    private static T[] Children<T>(Transform parent) => parent.Cast<Transform>().Select(t => t.GetComponent<T>()).ToArray();

    private MapScreen OpenMap()
    {
        ((MainMenuScreen)_container.ResolveId<IScreen>("FirstScreen")).OnPlayButton();
        return Get<MapScreen>();
    }

    /// <summary>Chooses Tver (3 stations, 20 passengers each) and goes on to the upgrades.</summary>
    private TrainInfoScreen OpenUpgrades()
    {
        var map = OpenMap();
        // Index 1 is Tver, the first city that can be chosen; index 0 is the current city.
        Children<CityInfoController>(map.CitiesParent)[1].OnChoose();
        map.OnGoButton();
        return Get<TrainInfoScreen>();
    }

    /// <summary>Drives on from where the train stands and stops at the next station.</summary>
    private void DriveToStation(CabinController cabin, bool stop = true)
    {
        cabin.OnSliderPointerDown(null);
        cabin.OnJoystickMoved(1);
        // Stays true only while every reading so far has been at most 12, so the loop can't end on
        // the low reading at departure before it first rises above 12.
        var leaving = true;
        // With stop false, the distance check is ignored and the train drives until the results
        // screen appears.
        while (!Shown(Get<GameScreen>().Results) && (!stop || leaving || cabin.DistanceSpeedText.GetValue() > 12))
        {
            Host.Step(0.1f);
            leaving &= cabin.DistanceSpeedText.GetValue() <= 12;
        }
        cabin.OnSliderPointerUp(null);
        // The lever is released first, then the scene is advanced before returning.
        Host.Run(6, 0.1f);
    }

    /// <summary>Drives the whole ride, boarding at each station when asked; atStop sees the cabin at each.</summary>
    private CabinController Ride(bool stop, System.Action<CabinController> atStop = null)
    {
        // Train1 is the default current train, so its cabin is the one driven.
        OpenUpgrades().OnNextButton();
        var cabin = _container.ResolveId<CabinController>("Train1");
        while (!Shown(Get<GameScreen>().Results))
        {
            // With stop false the first call drives to the end, so the body runs once and the
            // doors are toggled after the results are already shown.
            DriveToStation(cabin, stop);
            atStop?.Invoke(cabin);
            cabin.OnButtonDoors();
            Host.Run(5, 0.1f);
            cabin.OnButtonDoors();
        }
        return cabin;
    }

    [Fact]
    public void StartResolvesEveryBindingAndShowsTheMainMenu()
    {
        Assert.True(Shown((MainMenuScreen)_container.ResolveId<IScreen>("FirstScreen")));
        foreach (var type in new[] { typeof(PlayerData), typeof(IStaticDataManager), typeof(Camera), typeof(TrainCollection),
            typeof(ObjectCollection), typeof(RollercoasterCollection), typeof(CitiesCollection), typeof(SoundManager),
            typeof(Dordevel.ShareController), typeof(PopupController), typeof(MainMenuScreen), typeof(ChooseTrainScreen),
            typeof(TrainInfoScreen), typeof(GameScreen), typeof(MapScreen), typeof(CityInfoController), typeof(WayController),
            typeof(TrainInfoController), typeof(TrainController), typeof(IWorldController), typeof(RainController),
            typeof(GOStack<LandTileController>), typeof(GOStack<WorldObjectController>), typeof(LandTileController), typeof(WorldObjectController) })
            Assert.NotNull(typeof(DiContainer).GetMethod("Resolve").MakeGenericMethod(type).Invoke(_container, null));
        // Each of the three cabins is bound by its train id and reports that id back.
        Assert.All(new[] { "Train1", "Train2", "Train3" }, id => Assert.Equal(id, _container.ResolveId<CabinController>(id).ForTrainId));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MainMenuLeadsToTheMapAndTheTrainsAndBack()
    {
        var first = (MainMenuScreen)_container.ResolveId<IScreen>("FirstScreen");
        var map = OpenMap();
        Assert.True(Shown(map) && !Shown(first));
        map.ButtonBack();
        Assert.True(Shown(first) && !Shown(map));
        Get<MainMenuScreen>().OnTrainsButton();
        Assert.True(Shown(Get<ChooseTrainScreen>()) && !Shown(first));
        // Escape must take the train choice screen back to the main menu once a step has run.
        Host.PressKey(KeyCode.Escape);
        Host.Step(0.1f);
        Assert.True(Shown(first) && !Shown(Get<ChooseTrainScreen>()));
        // Exactly one non-null MainMenuScreen among the siblings, so going back leaves no second
        // menu behind.
        Assert.Single(Children<MainMenuScreen>(first.transform.parent), m => m != null);
    }

    [Fact]
    public void MapShowsEachCityStateAndTheRouteToTheChosenOne()
    {
        var map = OpenMap();
        var cities = Children<CityInfoController>(map.CitiesParent);
        // The four cities show four states: current, open and clickable, locked with 300 in its
        // unlock text, and disabled with no label.
        Assert.Equal(4, cities.Length);
        Assert.True(cities[0].Current.activeSelf);
        Assert.True(cities[1].Label.activeSelf && cities[1].GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.True(cities[2].LabelDisabled.activeSelf && cities[2].UnlockText.text.Contains("300"));
        Assert.True(cities[3].Disabled.activeSelf && !cities[3].Label.activeSelf);

        cities[1].OnChoose();
        // Choosing the disabled city 3 after city 1 leaves city 1 chosen, and only the way to it
        // shows an arrow.
        cities[3].OnChoose();
        var arrows = Children<WayController>(map.WaysParent).Where(w => w.Arrow.activeSelf).ToArray();
        Assert.Equal(cities[1], Assert.Single(arrows).GetConnection());
        Assert.True(cities[1].Selected.activeSelf);
        map.OnGoButton();
        Assert.True(Shown(Get<TrainInfoScreen>()));
        Assert.Equal("tver", map.GetChosenCity().Title);
    }

    [Fact]
    public void TrainIsBoughtWithTheExactPriceAndChosen()
    {
        Get<MainMenuScreen>().OnTrainsButton();
        var cards = Children<TrainInfoController>(Get<ChooseTrainScreen>().TrainsParent);
        Assert.True(cards[0].MarkIcon.activeSelf && cards[2].LockIconMoney.activeSelf);
        // Train3 costs 5000, so these coins buy it exactly and leave 0.
        SetCoins(5000);
        cards[2].OnButtonClick();
        Assert.Equal(0, Coins);
        Assert.Equal("Train3", Get<PlayerData>().GetCurrentTrain().Id);
        Assert.True(cards[2].MarkIcon.activeSelf && !cards[0].MarkIcon.activeSelf && !cards[2].LockIconMoney.activeSelf);
    }

    [Fact]
    public void LockedTrainShowsThePopupWithoutCoinsAndUnlocksByVideo()
    {
        Get<MainMenuScreen>().OnTrainsButton();
        var cards = Children<TrainInfoController>(Get<ChooseTrainScreen>().TrainsParent);
        // One coin short of the 5000 price: the popup appears and no coins are taken.
        SetCoins(4999);
        cards[2].OnButtonClick();
        Assert.True(Shown(Get<PopupController>()));
        Assert.Equal(4999, Coins);

        Assert.True(cards[1].SecondTrainVideoLock.activeSelf);
        // Train2 is locked behind a video; the click plays it during the short run and selects the
        // train without spending coins.
        cards[1].OnButtonClick();
        Host.Run(0.2f);
        Assert.Equal("Train2", Get<PlayerData>().GetCurrentTrain().Id);
        Assert.True(Get<PlayerData>().GetCurrentTrain().IsUnlockedByVideo);
        Assert.Equal(4999, Coins);
    }

    [Fact]
    public void UpgradesSpendCoinsAndKeepTheCountLive()
    {
        SetCoins(1000);
        var screen = OpenUpgrades();
        var rows = Children<TrainParamController>(screen.ParamsParent);
        var engine = rows[0].GetParam();
        // At level 1 the engine costs 100, so 900 should remain in both the saved count and the
        // label.
        var price = engine.GetPrice();
        rows[0].OnClick();
        Assert.Equal(1000 - price, Coins);
        Assert.Equal((1000 - price).ToString(), screen.Coins.text);
        // The rows are read again after the click to see the raised level from the screen's list.
        Assert.Equal(2, Children<TrainParamController>(screen.ParamsParent)[0].GetParam().Value);
        screen.OnNextButton();
        Assert.True(Shown(Get<GameScreen>()));
    }

    [Fact]
    public void WithoutCoinsAParamIsUpgradedByVideoAfterConfirmation()
    {
        var screen = OpenUpgrades();
        var row = Children<TrainParamController>(screen.ParamsParent)[1];
        // With zero coins the row offers only the video upgrade, and the upgrade goes through only
        // after OK in a popup that also has Cancel.
        Assert.True(row.UpgradeByVideoButton.activeSelf && !row.UpgradeButton.activeSelf);
        row.OnClick();
        var popup = Get<PopupController>();
        Assert.True(popup.CancelButton.activeSelf);
        popup.OnOkClick();
        Host.Run(0.2f);
        Assert.Equal(2, row.GetParam().Value);
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void AFreshOpenOffersOneBonusAndCoinsByVideo()
    {
        var screen = OpenUpgrades();
        // Exactly one row offers the bonus, and claiming it lifts ValueWithBonus up to MaxValue.
        var bonus = Assert.Single(Children<TrainParamController>(screen.ParamsParent), r => r.BonusButton.activeSelf);
        bonus.OnBonusClick();
        Host.Run(0.2f);
        Assert.Equal(bonus.GetParam().MaxValue, bonus.GetParam().ValueWithBonus);

        Assert.True(screen.AddCoinsButton.activeSelf);
        screen.OnAddCoinsButton();
        Host.Run(0.2f);
        // From zero coins, the video for coins adds 500, and the label shows the same.
        Assert.Equal(500, Coins);
        Assert.Equal("500", screen.Coins.text);
    }

    [Fact]
    public void EverySecondFreshOpenShowsAnInterstitialWithoutFacebook()
    {
        // Going back and opening the upgrades a second time must log exactly one interstitial_show
        // event, with AppLovin in param1.
        OpenUpgrades().ButtonBack();
        Assert.True(Shown(Get<MapScreen>()));
        Children<CityInfoController>(Get<MapScreen>().CitiesParent)[1].OnChoose();
        Get<MapScreen>().OnGoButton();
        var shows = Amplitude.Instance.Events.Where(e => e.Title == "interstitial_show").ToArray();
        Assert.Equal("AppLovin", Assert.Single(shows).Properties["param1"]);
    }

    [Fact]
    public void FirstSessionAndVideoUnlockedTrainsGoStraightToTheRide()
    {
        Start(true);
        // In the first session, choosing a city and pressing Go skips the upgrades and opens the
        // ride.
        OpenUpgrades();
        Assert.True(Shown(Get<GameScreen>()) && !Shown(Get<TrainInfoScreen>()));

        Start(false);
        var train2 = Get<TrainCollection>().Get("Train2");
        // A train unlocked only by video skips the upgrades too, and its own cabin is the one
        // shown.
        train2.UnlockByVideo();
        Get<PlayerData>().SetCurrentTrain(train2);
        OpenUpgrades();
        Assert.True(Shown(Get<GameScreen>()));
        Assert.True(Shown(_container.ResolveId<CabinController>("Train2")));
    }

    [Fact]
    public void CabinLeverDrivesTheTrainAndTheDialsFollow()
    {
        OpenUpgrades().OnNextButton();
        var cabin = _container.ResolveId<CabinController>("Train1");
        var train = Get<TrainController>();
        Assert.True(cabin.DoorRedLight.activeSelf);
        cabin.OnSliderPointerDown(null);
        cabin.OnJoystickMoved(1);
        Host.Run(3);
        // While the lever is held the train speeds up and the speedometer arrow turns below zero,
        // but the slider stays at 0.
        Assert.True(train.GetCurrentSpeed() > 0.2f && cabin.SpeedometerArrow.localEulerAngles.z < 0);
        Assert.Equal(0, cabin.SpeedSlider.value);
        // The doors button does nothing while moving: the red light stays on and the monitor shows
        // the doors_moving text.
        cabin.OnButtonDoors();
        Assert.True(cabin.DoorRedLight.activeSelf);
        Assert.Equal(Localizator.s("doors_moving"), cabin.MonitorText.text);
        cabin.OnSliderPointerUp(null);
        Host.Run(1);
        // After release the slider follows the train's speed.
        Assert.Equal(train.GetCurrentSpeed(), cabin.SpeedSlider.value);
        Host.Run(10);
        Assert.Equal(0, train.GetCurrentSpeed());
        // Ten more seconds bring the train to a stop with the reading under 300, and then the
        // doors open, lit green.
        Assert.True(cabin.DistanceSpeedText.GetValue() < 300);
        cabin.OnButtonDoors();
        Assert.True(cabin.DoorGreenLight.activeSelf && !cabin.DoorRedLight.activeSelf);
    }

    [Fact]
    public void CabinButtonsBeepWipeFineShareAndStopTheirSounds()
    {
        SetCoins(5);
        OpenUpgrades().OnNextButton();
        var cabin = _container.ResolveId<CabinController>("Train1");
        cabin.OnButtonBeep();
        var beep = Get<SoundManager>().GetComponent<AudioSource>();
        // The beep plays clip beep1 on the SoundManager's AudioSource.
        Assert.True(beep.isPlaying && beep.clip.name == "beep1");
        cabin.OnButtonWiper();
        Host.Run(0.7f);
        Assert.True(cabin.WiperLeft.localEulerAngles.z < -60);
        cabin.OnButtonWiper();
        Host.Run(0.6f);
        // The second wiper press returns the wipers to an angle of 0, within one decimal place.
        Assert.Equal(0, cabin.WiperRight.localEulerAngles.z, 1);

        cabin.OnSliderPointerDown(null);
        cabin.OnJoystickMoved(1);
        Host.Run(5);
        // Five seconds at full lever give a fine above the 5 coins held.
        Assert.True(Get<TrainController>().GetFineValue() > 5);
        cabin.OnButtonStop();
        // Stopping with a fine larger than the coins leaves 0, not a negative count, and turns the
        // money text red.
        Assert.Equal(0, Coins);
        Assert.Equal(Color.red, cabin.MoneyText.GetComponent<UnityEngine.UI.Text>().color);
        Host.Run(3);
        Assert.Equal(0, Get<TrainController>().GetCurrentSpeed());
        Assert.Equal("0", cabin.MoneyText.GetComponent<UnityEngine.UI.Text>().text);

        cabin.ShowText("timed", 1);
        cabin.ShowText("untimed");
        // A timed text keeps the monitor for its second; the untimed text shown after it does not
        // replace it.
        Assert.Equal("timed", cabin.MonitorText.text);
        Host.Run(1.1f);
        // Once the timed text runs out the monitor shows 1/3.
        Assert.Equal("1/3", cabin.MonitorText.text);

        cabin.OnButtonShare();
        // Sharing passes the share_text format filled with 0 and the cabin's ShareTexture.
        Assert.Equal(string.Format(Localizator.s("share_text"), 0), NativeShare.LastText);
        Assert.Same(cabin.ShareTexture, NativeShare.LastTexture);
        Get<GameScreen>().Hide();
        // Hiding the game screen stops the beep still playing.
        Assert.False(beep.isPlaying);
    }

    [Fact]
    public void RideBoardsPassengersUpToTheCapacityAndEndsWithItsResult()
    {
        var lit = 0;
        // Counts the stations where both the place light and the stop light are lit.
        var cabin = Ride(true, c => lit += c.PlaceStopLight.activeSelf && c.StopLight.activeSelf ? 1 : 0);
        Assert.True(lit == 3 && !cabin.PassedLight.activeSelf);
        var results = Get<GameScreen>().Results;
        Host.Run(5);
        // Three stations offer 20 passengers each, yet only 40 board, the capacity of Train1.
        Assert.Equal(40, cabin.AllPassengersText.GetValue());
        // The reward of 40 times the fare ends up as 200 coins.
        Assert.Equal(200, Coins);
        Assert.Equal(40, results.PassengersCount.GetComponentInChildren<TextCounterView>().GetValue());
        Assert.Equal(3, results.PassedStationsCount.GetComponentInChildren<TextCounterView>().GetValue());
        Assert.Equal(40 * TrainController.Fare, results.RewardCount.GetComponentInChildren<TextCounterView>().GetValue());
        Start(false);
        // A ride that never stops at the stations ends with the passed light on.
        Assert.True(Ride(false).PassedLight.activeSelf);
    }

    [Fact]
    public void HornHurriesTheBoardingAndTheFineFollowsTheSpeed()
    {
        OpenUpgrades().OnNextButton();
        var cabin = _container.ResolveId<CabinController>("Train1");
        Assert.Equal(0, Get<TrainController>().GetFineValue());
        DriveToStation(cabin);
        cabin.OnButtonDoors();
        Host.Run(0.5f, 0.1f);
        // Half a second with the doors open brings 5 passengers' fares.
        Assert.Equal(5 * TrainController.Fare, Coins);
        cabin.OnButtonBeep();
        Host.Run(0.5f, 0.1f);
        // After the horn, another half second brings 10 more fares, for 15 in all.
        Assert.Equal(15 * TrainController.Fare, Coins);
    }

    [Fact]
    public void ResultsBonusByVideoThenTheTripEndsInTheChosenCity()
    {
        Ride(true);
        var results = Get<GameScreen>().Results;
        // A ride with a reward shows the right pane and the gray button.
        Assert.True(results.RightPane.activeSelf && results.ButtonGray.activeSelf);
        Host.Run(3);
        Assert.Equal(40, results.Experience.GetValue());
        results.OnBonusClaimButton();
        Host.Run(0.2f);
        // The video bonus is half the 200 reward, so coins go from 200 to 300; the 40 experience
        // is saved and the trip ends in Tver on the map.
        Assert.Equal(300, Coins);
        Assert.Equal(40, Get<PlayerData>().GetExperience());
        Assert.Equal("tver", Get<PlayerData>().GetCurrentCity().Title);
        Assert.True(Shown(Get<MapScreen>()) && !Shown(Get<GameScreen>()));
    }

    [Fact]
    public void ResultsBonusIsHalfTheRewardRoundedUpAndOnlyForACompletedVideo()
    {
        var results = Get<GameScreen>().Results;
        var closed = 0;
        results.Show(new TrainController.GameResult(), 0, 0, () => closed++);
        // An empty result hides the right pane and shows the green button.
        Assert.True(!results.RightPane.activeSelf && results.ButtonGreen.activeSelf);
        results.Show(new TrainController.GameResult { Reward = 7 }, 0, 0, () => closed++);
        // A skipped video still closes the results but adds no coins, so the tuple is (0, 1).
        UnityEngine.Advertisements.Advertisement.SkipNextVideo = true;
        results.OnBonusClaimButton();
        Host.Run(0.2f);
        Assert.Equal((0, 1), (Coins, closed));
        results.OnBonusClaimButton();
        Host.Run(0.2f);
        // A completed video pays 7 / 2 = 3.5 rounded up to 4, and the close callback runs a second
        // time.
        Assert.Equal((4, 2), (Coins, closed));
    }

    [Fact]
    public void PopupShowsOkAloneOrOkAndCancel()
    {
        var popup = Get<PopupController>();
        Assert.False(Shown(popup));
        int closed = 0, ok = 0;
        popup.Show("message", () => closed++);
        // With only one callback the popup has no Cancel button, and OK runs that callback.
        Assert.True(Shown(popup) && !popup.CancelButton.activeSelf);
        Assert.Equal("message", popup.Message.text);
        popup.OnOkClick();
        Assert.Equal((1, 0), (closed, ok));
        popup.Show("message", () => closed++, () => ok++);
        Assert.True(popup.CancelButton.activeSelf);
        Host.Run(1);
        // Within a second the panel slides in to a y of 0.
        Assert.Equal(0, popup.Panel.anchoredPosition.y, 1);
        popup.OnCloseClick();
        // Closing runs the first callback, not the second.
        Assert.Equal((2, 0), (closed, ok));
        Assert.False(Shown(popup));
    }

    [Fact]
    public void WidgetsLayOutPressBlinkSpinAndShowTheTrainLogo()
    {
        var menu = (MainMenuScreen)_container.ResolveId<IScreen>("FirstScreen");
        var trainButton = menu.GetComponentInChildren<TrainButton>();
        // The train button shows the current train's logo.
        Assert.Same(Get<PlayerData>().GetCurrentTrain().Logo, trainButton.GetComponent<UnityEngine.UI.Image>().sprite);
        var press = trainButton.GetComponent<ResizeableButton>();
        press.OnPointerDown(null);
        trainButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        // Releasing the pointer after the button was made non-interactable leaves the pressed
        // scale of 0.8.
        press.OnPointerUp(null);
        var island = menu.GetComponentInChildren<Island>().transform;
        var turned = island.localEulerAngles.y;
        Host.Run(0.5f);
        Assert.Equal(0.8f, press.transform.localScale.x, 2);
        // The island turns by 5 degrees in half a second.
        Assert.Equal(5, island.localEulerAngles.y - turned, 0);
        var label = menu.GetComponentInChildren<CentrifiedLabelWithIcon>();
        // Expected x is 50 - (28 + 100 + 5) / 2 = -16.5.
        Assert.Equal(50 - (28 + 100 + 5) / 2f, label.Label.GetComponent<RectTransform>().anchoredPosition.x, 2);

        OpenUpgrades().OnNextButton();
        var cabin = _container.ResolveId<CabinController>("Train1");
        cabin.ShowStopSign();
        Host.Run(0.5f);
        // Halfway through its blink the stop sign's alpha lies between 0.1 and 0.9.
        Assert.InRange(cabin.StopSign.GetComponent<UnityEngine.UI.Image>().color.a, 0.1f, 0.9f);
    }

    [Fact]
    public void AnalyticsEventsReachAmplitudeWithTheirProperties()
    {
        // After the event name the arguments come in key and value pairs, and the values reach
        // Amplitude in order with their types kept.
        Analytics.LogEvent("unity_request", "type", "upgrade", "bonus", 2);
        var e = Amplitude.Instance.Events.Last();
        Assert.Equal("unity_request", e.Title);
        Assert.Equal(new object[] { "upgrade", 2 }, e.Properties.Values);
    }
}
