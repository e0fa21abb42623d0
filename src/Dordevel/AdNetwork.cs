namespace Dordevel
{
    /// <summary>
    /// The names in the queue tokens.
    /// </summary>
    public enum AdNetwork
    {
        UnityAds,
        Facebook,
        AppLovin
    }
}
