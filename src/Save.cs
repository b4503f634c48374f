using System;
using UnityEngine;

/// <summary>
/// Writes settings to PlayerPrefs; Load reads them back.
/// </summary>
public class Save
{
	public static void SaveVector2(string key, Vector2 value)
	{
		PlayerPrefs.SetFloat(key + "X", value.x);
		PlayerPrefs.SetFloat(key + "Y", value.y);
	}

	public static void SaveBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// The texture is kept as its PNG in base64 under the key itself.
	/// </summary>
	public static void SaveTexture2D(string key, Texture2D texture)
	{
		PlayerPrefs.SetString(key, Convert.ToBase64String(texture.EncodeToPNG()));
	}
}
