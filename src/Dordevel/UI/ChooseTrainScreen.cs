using System.Linq;
using UnityEngine;
using Zenject;

namespace Dordevel.UI
{
    /// <summary>
    /// A card per train of the collection; choosing one makes it the current train.
    /// </summary>
    public class ChooseTrainScreen : AbstractScreen
    {
        public Transform TrainsParent;

        [Inject]
        private DiContainer _container;

        [Inject]
        private TrainCollection _collection;

        [Inject]
        private PlayerData _player;

        private TrainInfoController[] _cards;

        public override void Show(object[] args)
        {
            base.Show(args);
            if (_cards == null)
            {
                _cards = _collection.Trains.Select(train =>
                {
                    var card = _container.Resolve<TrainInfoController>();
                    card.transform.SetParent(TrainsParent);
                    return card;
                }).ToArray();
            }

            for (var i = 0; i < _cards.Length; i++)
            {
                _cards[i].Init(_collection.Trains[i], OnChoosed);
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

        private void OnChoosed(TrainInfo train)
        {
            _player.SetCurrentTrain(train);
            // A null info refreshes each card for its own train: locks and the mark follow the choice.
            foreach (var card in _cards)
            {
                card.Init(null, OnChoosed);
            }
        }
    }
}
