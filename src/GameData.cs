using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Game settings from the text asset Resources/GameData, read once.
/// </summary>
public class GameData
{
	private static JSONObject data;

	private static JSONObject GetData()
	{
		if (data == null)
		{
			data = JSONObject.Parse((Resources.Load("GameData") as TextAsset).text);
		}

		return data;
	}

	public static string GetString(string key)
	{
		return GetData().GetString(key);
	}

	public static int GetInt(string key)
	{
		return (int)GetData().GetNumber(key);
	}
}
