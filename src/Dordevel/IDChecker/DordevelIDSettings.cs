using UnityEngine;

namespace Dordevel.IDChecker
{
    /// <summary>
    /// Keeps the token JSON in PlayerPrefs; until a reply is stored, the default one shipped in
    /// Resources stands.
    /// </summary>
    public class DordevelIDSettings
    {
        private const string Key = "DordevelTokens";

        public static readonly DordevelIDSettings Instance = new DordevelIDSettings();

        public string JsonString
        {
            get { return PlayerPrefs.HasKey(Key) ? PlayerPrefs.GetString(Key) : Resources.Load<TextAsset>(Key).text; }
        }

        public void SetJSON(string json)
        {
            PlayerPrefs.SetString(Key, json);
        }
    }
}
