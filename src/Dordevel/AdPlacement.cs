/*
 * The three ad kinds QueueParser keeps a network queue for.
 */
namespace Dordevel
{
    public enum AdPlacement
    {
        Interstitial,
        Banner,
        Rewarded
    }
}
