using System;
using UnityEngine;

/// <summary>
/// Reads what Save wrote; a missing key gives the default, or null for a texture.
/// </summary>
public class Load
{
	public static Vector2 LoadVector2(string key, Vector2 defaultValue)
	{
		if (!PlayerPrefs.HasKey(key + "X"))
		{
			return defaultValue;
		}

		return new Vector2(PlayerPrefs.GetFloat(key + "X"), PlayerPrefs.GetFloat(key + "Y"));
	}

	public static bool LoadBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static Texture2D LoadTexture2D(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}

		Texture2D texture = new Texture2D(1, 1);
		texture.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(key)));
		return texture;
	}
}
