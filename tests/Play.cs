using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh through the example's builders, with prefs in a file of its
/// own, and fails on any exception that a script threw on the way.
/// </summary>
public abstract class Play : IDisposable
{
	protected string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

	protected void Boot(GameMode.GameList mode = GameMode.GameList.TeamDeathMatch)
	{
		Scenes.Boot(mode, prefs);
		Engine.Run(0.1f);
	}

	/// <summary>Create Room in the lobby, then the map loads.</summary>
	protected void Room()
	{
		Engine.Click(50f, 15f);
		Engine.Run(0.2f);
	}

	/// <summary>A team deathmatch from the lobby to the player spawned in the chosen team.</summary>
	protected PlayerController Spawn(bool blue = true)
	{
		Boot();
		Room();
		Engine.Click(Screen.width / 2 + (blue ? -85 : 85), Screen.height / 2 + 15);
		Engine.Run(0.5f);
		return PlayerController.instance;
	}

	protected static bool Shows(string text) { return Engine.ScreenText.Contains(text); }

	protected static T Make<T>(string name = "Test") where T : Component { return new GameObject(name).AddComponent<T>(); }

	public void Dispose()
	{
		File.Delete(prefs);
		Assert.Empty(Engine.errors);
	}
}
