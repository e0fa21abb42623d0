using System;
using System.Collections.Generic;
using IDCheckerInternalDordevel;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// The plug-in's promo button and events. It names its game object as AppLovin's listener, so
    /// AppLovin's events reach DordevelPlugin.onAppLovinEventReceived beside it.
    /// </summary>
    public class DordevelAds : MonoBehaviour
    {
        private void Awake()
        {
            AppLovin.SetUnityAdListener(gameObject.name);
        }

        /// <summary>
        /// Hands the promo named by the tokens promo_text and promo_url; nothing without a promo_url.
        /// </summary>
        public void LoadButton(Action<DordevelButton> onButtonLoaded)
        {
            var url = TokenInformation.GetTokenByName("promo_url");
            if (string.IsNullOrEmpty(url))
                return;

            onButtonLoaded(new DordevelButton
            {
                Text = TokenInformation.GetTokenByName("promo_text"),
                Texture = Resources.Load<Texture2D>("DordevelPromo"),
                Action = () => Application.OpenURL(url)
            });
        }

        /// <summary>
        /// The first part is the event's title, the others its properties param1 to param4.
        /// </summary>
        public void SendEvent(params string[] parts)
        {
            var properties = new Dictionary<string, object>();
            for (var i = 1; i < parts.Length; i++)
                properties["param" + i] = parts[i];
            Amplitude.Instance.logEvent(parts[0], properties);
        }
    }
}
