using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map scenes of each game mode, in the order they are played.
/// </summary>
public class SceneList
{
	private static Dictionary<GameMode.GameList, List<string>> scenes;

	public static void Init()
	{
		scenes = new Dictionary<GameMode.GameList, List<string>>();
		scenes[GameMode.GameList.TeamDeathMatch] = new List<string> { "TDMCity", "TDMForest" };
		scenes[GameMode.GameList.TNTRun] = new List<string> { "TNTSky", "TNTLava" };
	}

	/// <summary>
	/// The scene after the given one, wrapping round; the first when the scene is not in the list.
	/// </summary>
	public static string GetNextScene(GameMode.GameList mode, string scene)
	{
		List<string> list = scenes[mode];
		return list[(list.IndexOf(scene) + 1) % list.Count];
	}

	public static string GetNextScene(GameMode.GameList mode)
	{
		return GetNextScene(mode, Application.loadedLevelName);
	}
}
