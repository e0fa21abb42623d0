using System.Collections.Generic;

namespace Dordevel
{
    /// <summary>
    /// The banner comes from AppLovin, the one network here that serves banners; while shown it is
    /// refreshed every RefreshSeconds, which also retries a banner that failed to load.
    /// </summary>
    public class DordevelBannerWrapper
    {
        private const float RefreshSeconds = 30f;
        private readonly List<AdNetwork> _queue;
        private bool _ready;
        private bool _shown;
        private float _sinceRefresh;

        public DordevelBannerWrapper(List<AdNetwork> queue)
        {
            _queue = queue;
        }

        /// <summary>
        /// AppLovin fetches its banner as it shows it, so loading only asks whether it is queued.
        /// </summary>
        public void Load()
        {
            _ready = _queue.Contains(AdNetwork.AppLovin);
        }

        public void Show()
        {
            if (!_ready)
                return;

            _shown = true;
            _sinceRefresh = 0f;
            AppLovin.ShowAd();
        }

        public void Hide()
        {
            _shown = false;
            AppLovin.HideAd();
        }

        public void OnUpdate(float deltaTime)
        {
            if (_shown && (_sinceRefresh += deltaTime) >= RefreshSeconds)
                Show();
        }
    }
}
