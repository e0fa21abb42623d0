namespace Dordevel.IDChecker
{
    /// <summary>
    /// Each name lowercased is the token's JSON key.
    /// </summary>
    public enum TokenType
    {
        Queue_interstitial,
        Queue_banner,
        Queue_rewarded,
        Unity,
        Amplitude
    }
}
