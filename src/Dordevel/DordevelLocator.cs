using UnityEngine;

namespace Dordevel
{
    public class DordevelLocator
    {
        private static DordevelPlugin _instance = null;
        /// <summary>
        /// Returns the scene's DordevelPlugin, creating a host object with ads and plugin
        /// components when none exists; the result is cached.
        /// </summary>
        public static IDordevel getPlugin()
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<DordevelPlugin>();
            }

            if (_instance == null)
            {
                var go = new GameObject("DordevelPlugin");
                go.AddComponent<DordevelAds>();
                _instance = go.AddComponent<DordevelPlugin>();
            }

            return _instance;
        }
    }
}
