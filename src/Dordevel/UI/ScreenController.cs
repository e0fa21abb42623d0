using UnityEngine;
using Zenject;

namespace Dordevel.UI
{
    /// <summary>
    /// Moves between the screens bound in the installer; the "FirstScreen" binding shows at start.
    /// </summary>
    public class ScreenController : MonoBehaviour
    {
        [Inject]
        private DiContainer _container;

        private void Start()
        {
            _container.ResolveId<IScreen>("FirstScreen").Show(null);
        }

        /// <summary>
        /// Passing a single null keeps args null, which a screen may read as a fresh open.
        /// </summary>
        public void GoToScreen<T>(IScreen from, params object[] args) where T : IScreen
        {
            from.Hide();
            _container.Resolve<T>().Show(args);
        }
    }
}
