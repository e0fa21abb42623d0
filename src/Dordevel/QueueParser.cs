/*
 * Turns three JSON queue strings into lists of ad networks, one per placement, and answers which
 * networks and placements are on. The constructor and SetQueueJson replace all three lists at
 * once, and DisableAds empties them. The Get methods hand out the stored lists themselves, so a
 * caller that keeps one does not see a later replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dordevel.IDChecker;

namespace Dordevel
{
    /// <summary>
    /// Each queue token is a JSON array of network names in show order; an empty, missing or
    /// unreadable queue turns its placement off.
    /// </summary>
    public class QueueParser
    {
        /// <summary>
        /// After the constructor every placement has an entry, so lookups by placement never miss.
        /// </summary>
        private readonly Dictionary<AdPlacement, List<AdNetwork>> _queues = new Dictionary<AdPlacement, List<AdNetwork>>();

        public QueueParser(string interstitialJson, string bannerJson, string rewardedJson)
        {
            SetQueueJson(interstitialJson, bannerJson, rewardedJson);
        }

        public void SetQueueJson(string interstitialJson, string bannerJson, string rewardedJson)
        {
            _queues[AdPlacement.Interstitial] = Parse(interstitialJson);
            _queues[AdPlacement.Banner] = Parse(bannerJson);
            _queues[AdPlacement.Rewarded] = Parse(rewardedJson);
        }

        /// <summary>
        /// True when the network is queued for any placement.
        /// </summary>
        public bool IsNetworkEnabled(AdNetwork network)
        {
            return _queues.Values.Any(q => q.Contains(network));
        }

        public bool IsNetworkEnabledFor(AdNetwork network, AdPlacement placement)
        {
            return _queues[placement].Contains(network);
        }

        public bool IsPlacementEnabled(AdPlacement placement)
        {
            return _queues[placement].Count > 0;
        }

        public List<AdNetwork> GetInterstitialQueue()
        {
            return _queues[AdPlacement.Interstitial];
        }

        public List<AdNetwork> GetBannerQueue()
        {
            return _queues[AdPlacement.Banner];
        }

        public List<AdNetwork> GetRewardedQueue()
        {
            return _queues[AdPlacement.Rewarded];
        }

        public void DisableAds()
        {
            SetQueueJson(null, null, null);
        }

        private static List<AdNetwork> Parse(string json)
        {
            // JSON that is not an array, such as an object or a string, fails the cast and gives
            // an empty queue.
            var names = string.IsNullOrEmpty(json) ? null : Json.Deserialize(json) as List<object>;
            // Names must match the enum exactly, case included. Example: ["AppLovin", "applovin",
            // 5, "AppLovin", "Facebook"] gives [AppLovin, Facebook]; the number, the wrong case
            // and the duplicate are dropped.
            return (names ?? new List<object>()).OfType<string>().Where(n => Enum.IsDefined(typeof(AdNetwork), n))
                .Select(n => (AdNetwork)Enum.Parse(typeof(AdNetwork), n)).Distinct().ToList();
        }
    }
}
