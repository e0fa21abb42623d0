using UnityEngine;
using Zenject;

namespace Dordevel.UI
{
    /// <summary>
    /// The ride: the train's cabin drives to the city chosen on the map, then the results show.
    /// </summary>
    public class GameScreen : AbstractScreen
    {
        public ResultsController Results;

        [Inject]
        private DiContainer _container;

        [Inject]
        private TrainController _train;

        [Inject]
        private PlayerData _player;

        [Inject]
        private MapScreen _map;

        private CabinController _cabin;
        private CityInfo _city;

        /// <summary>
        /// args[0] is the TrainInfo of the train to drive.
        /// </summary>
        public override void Show(object[] args)
        {
            base.Show(args);
            var info = (TrainInfo)args[0];
            if (_cabin != null)
            {
                _cabin.gameObject.SetActive(false);
            }

            _cabin = _container.ResolveId<CabinController>(info.Id);
            _cabin.transform.SetParent(transform);
            _cabin.gameObject.SetActive(true);
            Results.Hide();
            _city = _map.GetChosenCity();
            _train.StartRide(info, _city, _cabin, OnRideEnded);
            _cabin.Init(info, _train);
        }

        private void OnRideEnded(TrainController.GameResult result)
        {
            // Each passenger carried is a point of experience.
            var experience = result.PassengersLoaded;
            Results.Show(result, _player.GetExperience(), experience, () =>
            {
                _player.AddExperience(experience);
                _player.SetCurrentCity(_city);
                _controller.GoToScreen<MapScreen>(this);
            });
        }
    }
}
