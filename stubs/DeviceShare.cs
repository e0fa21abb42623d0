// Stands in for the device's native share sheet (a native share plug-in on Android and iOS):
// it keeps the last text and picture it was handed.
using UnityEngine;

public static class NativeShare
{
	public static string LastText;
	public static Texture2D LastTexture;

	public static void Share(string text, Texture2D texture)
	{
		LastText = text;
		LastTexture = texture;
		Debug.Log("Share: " + text);
	}
}
