/*
 * Runs one ride along a city's line. StartRide resets the state; each Update then eases speed
 * toward the target from SetTargetSpeed, adds distance, and drives the cabin's lights, signs and
 * counters. Standing in a station's zone with the doors open lets Board take on waiting passengers
 * and credit their coins at once through the injected data manager. Running past a zone counts
 * that station and refills the waiting count, and passing the last one hands the result to
 * StartRide's callback.
 */
using System;
using UnityEngine;
using Zenject;

/// <summary>
/// The train of a ride. Speeds run from 0 to 1 of the train's top speed. Stations stand every
/// StationSpacing metres; stopping at one with the doors open boards its passengers, who pay their
/// fare at once. The ride ends once the last station is passed.
/// </summary>
public class TrainController : MonoBehaviour
{
    public class GameResult
    {
        public int PassengersLoaded;
        public int StationsPassed;
        public int Reward;
    }

    private const float StationSpacing = 300f;
    private const float StopZone = 30f;
    private const float SignDistance = 150f;
    private const float TopSpeed = 20f;
    private const float BoardingPerSecond = 10f;
    public const int Fare = 5;
    private const int FineAtTopSpeed = 100;

    [Inject] private IDataManager _playerData;

    private TrainInfo _info;
    private CityInfo _city;
    private CabinController _cabin;
    private Action<GameResult> _onEnded;
    private GameResult _result;
    private float _speed;
    private float _target;
    private bool _isEmergency;
    private bool _doorsOpen;
    private bool _isHurried;
    private bool _stopped;
    private float _distance;
    private int _station;
    private int _waiting;
    private float _boarding;

    public void StartRide(TrainInfo info, CityInfo city, CabinController cabin, Action<GameResult> onEnded)
    {
        _info = info;
        _city = city;
        _cabin = cabin;
        _onEnded = onEnded;
        _result = new GameResult();
        _speed = _target = _distance = 0;
        _station = 0;
        _stopped = false;
        // Integer division: 100 passengers over 3 stations gives 33 waiting at each, and the
        // remainder never boards.
        _waiting = _city.Passengers / _city.StationsAtWay;
        _cabin.SetAllPassengersText(0);
        // The train waits at the origin with open doors; the cabin's Init closes them.
        _doorsOpen = true;
    }

    public float GetCurrentSpeed()
    {
        return _speed;
    }

    public float GetMaxSpeedRelative()
    {
        var engine = _info.GetParam(TrainInfo.ParamType.Engine);
        // The engine level plus one, over its max plus one. Level 4 of max 9 gives 5/10 = 0.5, so
        // full speed covers 10 metres a second.
        return (engine.ValueWithBonus + 1f) / (engine.MaxValue + 1f);
    }

    public void SetTargetSpeed(float value, bool isEmergency)
    {
        _target = Mathf.Clamp01(value);
        _isEmergency = isEmergency;
    }

    /// <summary>
    /// The horn hurries the passengers on the platform: they board twice as fast until the doors
    /// close.
    /// </summary>
    public void OnBeepClicked()
    {
        _isHurried = true;
    }

    public void TryToggleDoors()
    {
        if (_speed > 0f)
        {
            _cabin.ShowText(Localizator.s("doors_moving"), 2f);
            return;
        }

        _doorsOpen = !_doorsOpen;
        _isHurried = false;
        _cabin.SetDoorsState(_doorsOpen);
        if (!_doorsOpen)
            _cabin.ShowHandlerHint();
    }

    public int GetFineValue()
    {
        // Speed 0.8 with a relative top speed of 0.5 gives round(0.8 * 0.5 * 100) = 40.
        return Mathf.RoundToInt(_speed * GetMaxSpeedRelative() * FineAtTopSpeed);
    }

    private float Rate(TrainInfo.ParamType param, float perLevel)
    {
        // Each level adds one more step. Engine level 4 accelerates by 0.05 * 5 = 0.25 a second,
        // so going from 0 to full takes four seconds.
        return perLevel * (1 + _info.GetParam(param).ValueWithBonus);
    }

    private void Update()
    {
        // Nothing runs before StartRide or after the last station is counted, so the end callback
        // fires once per ride.
        if (_info == null || _station >= _city.StationsAtWay)
            return;

        // Braking uses the Stop param with a steeper step when the target was set as an emergency,
        // else Brakes.
        var rate = _target >= _speed ? Rate(TrainInfo.ParamType.Engine, 0.05f)
            : Rate(_isEmergency ? TrainInfo.ParamType.Stop : TrainInfo.ParamType.Brakes, _isEmergency ? 0.3f : 0.1f);
        var wasMoving = _speed > 0f;
        _speed = Mathf.MoveTowards(_speed, _target, rate * Time.deltaTime);
        _distance += _speed * GetMaxSpeedRelative() * TopSpeed * Time.deltaTime;

        // Station n stands at (n + 1) * 300 metres, and toStation turns negative once the train is
        // past it.
        var toStation = (_station + 1) * StationSpacing - _distance;
        _cabin.SetDistance(Mathf.Max(0f, toStation));
        _cabin.ShowText(string.Format("{0}/{1}", _station + 1, _city.StationsAtWay));
        if (toStation < SignDistance)
            _cabin.ShowStopSign();

        // PlaceStopLight: in a station's stopping zone; StopLight: stopped there; PassedLight: the
        // last station was run past without stopping, until the next one.
        var inZone = Mathf.Abs(toStation) <= StopZone;
        var standing = inZone && _speed <= 0f;
        // This stays set until the station is counted, so PassedLight shows only if the train
        // never stood in that zone.
        _stopped |= standing;
        _cabin.PlaceStopLight.SetActive(inZone);
        _cabin.StopLight.SetActive(standing);
        if (inZone)
            _cabin.PassedLight.SetActive(false);

        if (standing)
        {
            if (wasMoving && !_doorsOpen)
            {
                _boarding = 0;
                _cabin.ShowDelayedDoorHint();
            }
            if (_doorsOpen)
                Board();
        }
        else if (toStation < -StopZone)
        {
            _cabin.HideStopSign();
            _cabin.PassedLight.SetActive(!_stopped);
            _stopped = false;
            // The zone ends 30 metres past the station, so station 0 is counted once distance
            // exceeds 330.
            _result.StationsPassed = ++_station;
            _waiting = _city.Passengers / _city.StationsAtWay;
            if (_station == _city.StationsAtWay)
                _onEnded(_result);
        }

        _cabin.SetPassengersText(_waiting);
    }

    private void Board()
    {
        // Passengers accrue fractionally: at 10 a second, 5 have boarded after half a second, and
        // the horn doubles the rate.
        _boarding += BoardingPerSecond * (_isHurried ? 2 : 1) * Time.deltaTime;
        // Capped by those waiting and the seats left, so a full train boards no one.
        var count = Mathf.Min(Mathf.FloorToInt(_boarding),
            Mathf.Min(_waiting, _info.GetMaxPassengersCount() - _result.PassengersLoaded));
        if (count <= 0)
            return;

        _boarding -= count;
        _waiting -= count;
        _result.PassengersLoaded += count;
        _result.Reward += count * Fare;
        // Coins are credited as passengers board, not when the ride ends.
        _playerData.SetInt(Data.Params.Coins, _playerData.GetInt(Data.Params.Coins) + count * Fare);
        _cabin.SetAllPassengersText(_result.PassengersLoaded);
    }
}
