/*
 * Turns a token JSON reply into top-level params plus per-platform bundle entries and keeps the
 * parsed result in a static current instance. ParseJSON returns null for unparseable or error
 * replies and saves the raw JSON to DordevelIDSettings only after a successful parse; Read parses
 * that saved copy. Token lookup lowercases the name, checks the Google Play bundle entry first and
 * then the generic params. GetBundleData asks DordevelIDChecker to load local storage when no
 * current instance exists yet.
 */
using Dordevel;
using Dordevel.IDChecker;
using System.Collections.Generic;
using UnityEngine;

namespace IDCheckerInternalDordevel
{
	public class BundleData
	{
		public enum Platform
		{
			Unknown,
			GooglePlay,
			AppStore,
			Amazon
		}
		
		public string Bundle;
		public string PlatformName;
		public Dictionary<string, object> Tokens;

		/// <summary>
		/// Expects a dictionary with "platform" and "params" keys; "bundle" is optional and falls
		/// back to an empty string.
		/// </summary>
		public BundleData(object data)
		{
			var dict = data as Dictionary<string, object>;

			if (dict.ContainsKey("bundle") && dict["bundle"] != null)
				Bundle = dict["bundle"].ToString().Trim(' ');
			else
				Bundle = string.Empty;

			// Trim(' ') removes spaces only, not tabs or newlines.
			PlatformName = dict["platform"].ToString().Trim(' ');
			Tokens = dict["params"] as Dictionary<string, object>;

			DeterminePlatform();
		}

		public BundleData() { }

		public Platform PlatformType { get; private set; }
		
		public void DeterminePlatform()
		{
			// Matching is exact and case-sensitive, so "Google_Play" maps to Unknown.
			switch (PlatformName)
			{
				case "google_play":
					PlatformType = Platform.GooglePlay;
					break;
				case "appstore":
					PlatformType = Platform.AppStore;
					break;
				case "amazon":
					PlatformType = Platform.Amazon;
					break;
				default:
					PlatformType = Platform.Unknown;
					break;
			}
		}

		public bool IsCurrentPlatform
		{
			get
			{
				// Only Google Play entries count as the current platform.
				return PlatformType == Platform.GooglePlay; // так как Платформа только Google Play
			}
		}

		public static string CurrentPlatform()
		{
			return "google_play";
		}
		
		public string PlatformNameFull
		{
			get
			{
				return PlatformType.ToString();
			}
		}
	}

	public class TokenInformation
	{
		private static TokenInformation instance = null;

		public static TokenInformation CurrentInstance
		{
			get
			{
				return instance;				
			}
			set
			{
				instance = value;
			}
		}

		public static TokenInformation Read()
		{
			var json = DordevelIDSettings.Instance.JsonString;

			// Only an exactly empty string is treated as missing.
			if (json == string.Empty)
			{
				Debug.LogError("Local Token values could not be deserialized. Ad values can't be initialized");
				return null;
			}			
			else
                return ParseJSON(json);
		}

		/// <summary>
		/// Saves the JSON to local settings only once parsed, so an error reply leaves the stored one.
		/// </summary>
		public static TokenInformation ParseJSON(string json)
		{
            var dict = Json.Deserialize(json) as Dictionary<string, object>;

            // A reply that carries an "error" key returns null before any save, so the stored JSON
            // stays as it was.
            if (dict == null || dict.ContainsKey("error"))
            {
                return null;

            }
            else
            {
                var result = new TokenInformation();
                

                result.JSON = json;                

                // A missing or non-dictionary "params" value becomes an empty dictionary, so
                // lookups need no null check.
                if (dict.ContainsKey("params"))
                {
                    var objParameters = dict["params"] as Dictionary<string, object>;

                    if (objParameters == null)
                    {
                        result.Params = new Dictionary<string, object>();
                    }
                    else
                    {
                        result.Params = objParameters;
                    }
                }
                else
                {
                    result.Params = new Dictionary<string, object>();
                }

                // "platforms" is required; each of its entries becomes one BundleData.
                var objPlatforms = dict["platforms"] as List<object>;

                result.Data = new List<BundleData>();
                foreach (var o in objPlatforms)
                {
                    result.Data.Add(new BundleData(o));
                }

                DordevelIDSettings.Instance.SetJSON(json);
                return result;

            }
		}

		#region Token instance stuff				
		
		/// <summary>
		/// For example, if "unity" appears both in the Google Play entry's params and in the
		/// top-level params, the platform value wins; a name found in neither place returns an
		/// empty string.
		/// </summary>
		public static string GetTokenByName(string name)
		{
			name = name.ToLower();
			
			// Check the platform level first
			var bundle = TokenInformation.GetBundleData();
			if (bundle != null && bundle.Tokens != null && bundle.Tokens.ContainsKey(name))
			{
				return bundle.Tokens[name].ToString().Trim();
			}
			
			// Then look for a generic value
			if (CurrentInstance.Params != null && CurrentInstance.Params.ContainsKey(name))
			{
				return CurrentInstance.Params[name].ToString().Trim();
			}

			return string.Empty;
		}

		public static string GetTokenByName(Dordevel.IDChecker.TokenType type)
		{
			// Lowercases the enum member's name, so TokenType.Unity looks up "unity".
			return GetTokenByName(type.ToString().ToLower());
		}

		public string JSON;

		public List<BundleData> Data;
		public Dictionary<string, object> Params;
		#endregion

		#region BundleData related helpers
		/// <summary>
		/// Returns the first entry for the current platform, or null when none matches.
		/// </summary>
		public static BundleData GetBundleData()
		{
			if (CurrentInstance == null)
				DordevelIDChecker.InitializeLocalTokenStorage();

			foreach (BundleData item in TokenInformation.CurrentInstance.Data)
			{
				if (item.IsCurrentPlatform)
				{
					return item;
				}
			}

			return null;
		}
		#endregion
	}
}
