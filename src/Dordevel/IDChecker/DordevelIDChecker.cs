/*
 * Static access to the token store: one call makes the stored tokens current, the other looks a
 * token up by its type.
 */
using IDCheckerInternalDordevel;

namespace Dordevel.IDChecker
{
    public static class DordevelIDChecker
    {
        public static string GetTokenByType(TokenType type)
        {
            return TokenInformation.GetTokenByName(type);
        }

        /// <summary>
        /// The stored tokens become the current ones.
        /// </summary>
        public static void InitializeLocalTokenStorage()
        {
            TokenInformation.CurrentInstance = TokenInformation.Read();
        }
    }
}
