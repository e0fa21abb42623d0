using System;
using UnityEngine.Networking;

namespace IDCheckerInternalDordevel
{
	public static class Request
	{
		/// <summary>
		/// A GET of the token settings at url for the bundle id, named in the query string.
		/// </summary>
		public static UnityWebRequest GetTokensRequest(string url, string bundleId)
		{
			return UnityWebRequest.Get(url + (url.Contains("?") ? "&" : "?") + "bundle=" + Uri.EscapeDataString(bundleId));
		}
	}
}
