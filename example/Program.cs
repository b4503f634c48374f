// Plays a team deathmatch, or with the argument "tnt" a TNT Run round with a second player, and
// prints the screen's text at each step.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Only "tnt" as the first argument picks TNT Run; no argument or any other gives a team
		// deathmatch.
		bool tnt = args.Length > 0 && args[0] == "tnt";
		// Boot gives the lobby's ConnectTest the first map of this mode as the level to load.
		Scenes.Boot(tnt ? GameMode.GameList.TNTRun : GameMode.GameList.TeamDeathMatch);
		Engine.Run(0.1f);
		Show("Lobby");
		Engine.Click(50f, 15f);
		Engine.Run(0.5f);
		if (tnt) TNTRun();
		else TeamDeathMatch();
	}

	static void TeamDeathMatch()
	{
		Show("Map " + Application.loadedLevelName + ": choose a team");
		// With Screen.width / 2 as cx, the click at cx - 85 lies in UISelectTeam's Blue Team
		// button (cx - 160 to cx - 10). With Screen.height / 2 as cy, cy + 15 lies in the button's
		// height (cy to cy + 30).
		Engine.Click(Screen.width / 2 - 85, Screen.height / 2 + 15);
		Engine.Run(1f);
		Show("Blue team, spawned");
		// The Vertical axis is held at 1 for one second, then set back to 0.
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		Engine.SetAxis("Vertical", 0f);
		Engine.Run(0.5f);
		Show("Walked to " + PlayerController.instance.playerTransform.position);
		// The red player is placed six units along world forward from where the local player
		// stands now.
		Scenes.Remote("Enemy", PlayerController.TeamList.RedTeam, PlayerController.instance.playerTransform.position + Vector3.forward * 6f);
		Engine.Run(1f);
		Show("An enemy of the red team joined, six steps ahead");
		Engine.Press(KeyCode.Mouse0);
		Engine.Run(0.1f);
		Engine.Release(KeyCode.Mouse0);
		// FindAll counts every PhotonDamage message in PhotonServer.sent so far, not only those
		// from this shot.
		Show("Fired: " + PhotonServer.sent.FindAll(s => s.method == "PhotonDamage").Count + " hit sent to the enemy");
	}

	static void TNTRun()
	{
		Show("Map " + Application.loadedLevelName);
		PhotonPlayer second = PhotonServer.Join("Second");
		PhotonCustomValue.SetTeam(second, PlayerController.TeamList.RedTeam);
		Engine.Run(4.5f);
		Show("A second player joined");
		Engine.Run(3.5f);
		Show("Round playing");
		Engine.Run(2f);
		// Blocks are built at y -7, so one below -7.5 has dropped. The ?. prints an empty value
		// when none has.
		Show("The block under the player fell to " + RoundSystem.instance.GetComponent<TNTRunMode>().blocks.Find(b => b.position.y < -7.5f)?.position.y);
		PhotonCustomValue.SetTeam(second, PlayerController.TeamList.NoTeam);
		// The call goes to the round's view as if the second player sent it, after its team was
		// set to NoTeam.
		PhotonServer.Rpc(second, RoundSystem.instance.photonView, "PhotonCheckPlayers");
		Engine.Run(0.5f);
		Show("The second player fell; money " + PlayerPrefsSystem.GetMoney());
	}

	static void Show(string step)
	{
		Console.WriteLine("== " + step);
		Console.WriteLine(Engine.ScreenText);
		Console.WriteLine();
	}
}
