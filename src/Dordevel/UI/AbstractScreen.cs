using UnityEngine;
using Zenject;

namespace Dordevel.UI
{
    /// <summary>
    /// A screen under ScreensParent: shown and hidden by the screen controller.
    /// </summary>
    public abstract class AbstractScreen : MonoBehaviour, IScreen
    {
        [Inject]
        protected ScreenController _controller;

        [Inject]
        protected IDataManager _playerData;

        public virtual void Show(object[] args)
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        protected virtual void OnBackPressed()
        {
        }
    }
}
