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

        private void Update()
        {
            // Escape is Android's back key.
            if (Input.GetKeyDown(KeyCode.Escape))
                OnBackPressed();
        }

        protected virtual void OnBackPressed()
        {
        }
    }
}
