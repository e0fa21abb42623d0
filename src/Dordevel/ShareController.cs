using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// Hands a text and a picture to the device's share sheet.
	/// </summary>
	public class ShareController : MonoBehaviour
	{
		public void ShareWithTexture(string text, Texture2D texture)
		{
			NativeShare.Share(text, texture);
		}
	}
}
