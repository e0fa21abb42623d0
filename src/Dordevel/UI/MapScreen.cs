/*
 * Builds the map's city markers once, then on every show resets the choice, refreshes each marker
 * against the player's current city and draws routes to the connected titles. Choosing a marker
 * records its city, selects only that marker and restyles all markers. The Go button moves on to
 * the train info screen only once a city is chosen, and GameScreen later reads the choice through
 * GetChosenCity.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace Dordevel.UI
{
    /// <summary>
    /// A marker per city, routes between connected ones; the chosen city is where the next ride
    /// goes.
    /// </summary>
    public class MapScreen : AbstractScreen
    {
        public Transform CitiesParent;
        public Transform WaysParent;

        [Inject]
        private DiContainer _container;

        [Inject]
        private CitiesCollection _collection;

        [Inject]
        private PlayerData _player;

        private CityInfoController[] _cities;
        private CityInfo _chosen;

        public override void Show(object[] args)
        {
            base.Show(args);
            if (_cities == null)
            {
                // Markers pair with cities by index: the i-th marker is initialized with Cities[i]
                // below.
                _cities = _collection.Cities.Select(city =>
                {
                    var controller = _container.Resolve<CityInfoController>();
                    controller.transform.SetParent(CitiesParent);
                    return controller;
                }).ToArray();
            }

            // Cleared on every show, so Go does nothing until a city is picked again.
            _chosen = null;
            for (var i = 0; i < _cities.Length; i++)
            {
                _cities[i].Init(_collection.Cities[i], OnChoose, null, _player.GetCurrentCity(), Vector2.zero);
            }

            foreach (var city in _cities)
            {
                // Each connected title becomes the marker with that title; First throws
                // InvalidOperationException when no city has it.
                city.GenerateWays(WaysParent, city.GetConnectedCities()
                    .Select(title => _cities.First(c => c.GetCityInfo().Title == title)).ToArray());
            }
        }

        public CityInfo GetChosenCity()
        {
            return _chosen;
        }

        public void OnGoButton()
        {
            if (_chosen != null)
            {
                // A lone null makes the args array itself null, not an array holding null.
                _controller.GoToScreen<TrainInfoScreen>(this, null);
            }
        }

        public void ButtonBack()
        {
            OnBackPressed();
        }

        protected override void OnBackPressed()
        {
            _controller.GoToScreen<MainMenuScreen>(this);
        }

        private void OnChoose(CityInfoController chosen)
        {
            _chosen = chosen.GetCityInfo();
            foreach (var city in _cities)
            {
                city.Select(city == chosen);
            }

            foreach (var city in _cities)
            {
                city.CheckButtonStyle();
            }
        }
    }
}
