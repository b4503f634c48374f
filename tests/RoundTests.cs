/*
 * Checks team deathmatch kills, scoring, payouts and respawns, the per-player custom values, TNT
 * Run's states and blocks, and the spectator camera. Calls from other players are injected with
 * PhotonServer.Rpc naming the sender, and PhotonServer.sent records what the local game sends.
 */
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

public class RoundTests : Play
{
	[Fact]
	public void Job16_TeamDeathMatch_AKillScoresForTheKillersTeamThenSpectateAndRespawn()
	{
		PlayerController p = Spawn();
		Assert.Equal(PlayerController.TeamList.BlueTeam, PhotonCustomValue.GetTeam(PhotonNetwork.player));
		Assert.Equal(new Vector3(-2f, 1f, 0f), p.playerTransform.position);
		Assert.True(Shows("Blue 0 : 0 Red") && Shows("Health 100"));
		PlayerController enemy = Scenes.Remote("Enemy", PlayerController.TeamList.RedTeam, new Vector3(0f, 1f, 10f));
		Engine.Run(3.5f);
		// One hit of 100 matches the full 100 health shown above, so it kills.
		PhotonServer.Rpc(enemy.photonView.owner, p.photonView, "PhotonDamage", 100, 0);
		Engine.Frame();
		// The killer is red, so red's score goes from 0 to 1 and the kill text names the killer
		// first.
		Assert.True(Shows("Blue 0 : 1 Red") && Shows("Enemy kill " + PhotonNetwork.playerName));
		Assert.False(Shows("Health"));
		Assert.False(p.gameObject.activeSelf);
		Assert.Contains(PhotonServer.sent, s => s.method == "PhotonSetKills" && s.target == "Enemy");
		Assert.Equal(1, PlayerPrefsSystem.GetDeaths());
		Engine.Run(3f);
		Assert.True(p.gameObject.activeSelf && Shows("Health 100"));
	}

	[Fact]
	public void Job16_TeamDeathMatch_AKillByTheLocalPlayerCountsInItsStatsAndAchievement()
	{
		Spawn();
		PhotonPlayer victim = PhotonServer.Join("Victim");
		// The victim's call credits the local player: its room kills, saved kills and kills
		// achievement each reach 1.
		PhotonServer.Rpc(victim, RoundSystem.instance.photonView, "PhotonSetKills");
		Engine.Frame();
		Assert.Equal((1, 1, 1), (PhotonCustomValue.GetKills(PhotonNetwork.player), PlayerPrefsSystem.GetKills(), PlayGameServices.steps["achievement_kills"]));
		Assert.Contains("1", Engine.ScreenText.Split('\n'));
	}

	[Theory]
	[InlineData(true, 21)]
	[InlineData(false, 6)]
	public void Job16_TeamDeathMatch_TheEndPaysWinOrLoseMoneyAndLoadsTheNextMap(bool blue, int money)
	{
		// Blue wins this end of round, so a blue player earns 21 and a red player 6 after one
		// kill.
		Spawn(blue);
		PhotonCustomValue.AddKills(PhotonNetwork.player);
		PhotonServer.Rpc(PhotonNetwork.player, RoundSystem.instance.photonView, "PhotonUpdateScore", 10, 3);
		Engine.Frame();
		Assert.True(Shows("Blue Win") && Shows("+" + money));
		Assert.Equal(money, PlayerPrefsSystem.GetMoney());
		Assert.Equal(PlayerController.TeamList.NoTeam, PhotonCustomValue.GetTeam(PhotonNetwork.player));
		PhotonServer.Rpc(PhotonNetwork.player, RoundSystem.instance.photonView, "PhotonUpdateScore", 11, 3);
		Assert.Equal(money, PlayerPrefsSystem.GetMoney());
		// After 4.5 seconds the next team deathmatch map, TDMForest, is loaded and the network
		// queue runs again.
		Engine.Run(4.5f);
		Assert.Equal("TDMForest", Application.loadedLevelName);
		Assert.True(PhotonNetwork.isMessageQueueRunning);
	}

	[Fact]
	public void Job16_TeamDeathMatch_EveryFourthDeathShowsAnInterstitial()
	{
		PlayerController p = Spawn();
		Application.platform = RuntimePlatform.Android;
		AdSystem.OnGoogleInit();
		PhotonPlayer killer = PhotonServer.Join("Killer");
		for (int death = 1; death <= 4; death++)
		{
			// Each loop waits 4 seconds, kills the player and waits 3 for the respawn; only the
			// fourth death shows an ad.
			Engine.Run(4f);
			PhotonServer.Rpc(killer, p.photonView, "PhotonDamage", 100, 0);
			Engine.Run(3f);
			Assert.Equal(death == 4 ? 1 : 0, AdMobAndroid.shown);
		}
		Engine.Frame();
		// Killer joined with no team, so its kills move neither team's score.
		Assert.True(Shows("Blue 0 : 0 Red"));
	}

	[Fact]
	public void Job16_CustomValues_DefaultToNoTeamAndZeroAndClear()
	{
		Boot();
		Room();
		PhotonPlayer me = PhotonNetwork.player;
		Assert.Equal((PlayerController.TeamList.NoTeam, 0), (PhotonCustomValue.GetTeam(me), PhotonCustomValue.GetKills(me)));
		PhotonCustomValue.SetTeam(me, PlayerController.TeamList.RedTeam);
		PhotonCustomValue.AddKills(me);
		PhotonCustomValue.AddKills(me);
		PhotonCustomValue.AddDeaths(me);
		Assert.Equal((PlayerController.TeamList.RedTeam, 2), (PhotonCustomValue.GetTeam(me), PhotonCustomValue.GetKills(me)));
		// Clearing removes every custom property, including the deaths added above that no getter
		// checks.
		PhotonCustomValue.PlayerDataClear(me);
		Assert.Empty(me.customProperties);
	}

	[Fact]
	public void Job17_TNTRun_WaitsStartsDropsTheBlockUnderThePlayerAndPaysTheWinner()
	{
		Boot(GameMode.GameList.TNTRun);
		Room();
		TNTRunMode run = RoundSystem.instance.GetComponent<TNTRunMode>();
		// A lone player waits; Second adds another player with a team and runs 8 seconds, after
		// which the round is playing.
		Assert.Equal(TNTRunMode.StatusGame.WaitPlayer, run.status);
		Assert.True(Shows("Waiting for other players..."));
		PhotonPlayer second = Second();
		Assert.Equal(TNTRunMode.StatusGame.Playing, run.status);
		Assert.True(Shows("Game started"));
		Engine.Run(1.5f);
		// After 1.5 seconds exactly one block has dropped to y -12.
		Assert.Single(run.blocks, b => b.position.y == -12f);
		// The second player losing its team and reporting in leaves the local player alone, which
		// ends the round and pays 2.
		PhotonCustomValue.SetTeam(second, PlayerController.TeamList.NoTeam);
		PhotonServer.Rpc(second, run.photonView, "PhotonCheckPlayers");
		Engine.Frame();
		Assert.Equal(TNTRunMode.StatusGame.Ending, run.status);
		Assert.Equal(2, PlayerPrefsSystem.GetMoney());
		Assert.True(Shows("+2") && Shows(PhotonNetwork.playerName + " Won"));
	}

	/// <summary>A second player joins the waiting round, which then starts.</summary>
	PhotonPlayer Second()
	{
		PhotonPlayer second = PhotonServer.Join("Second");
		PhotonCustomValue.SetTeam(second, PlayerController.TeamList.RedTeam);
		Engine.Run(8f);
		return second;
	}

	[Fact]
	public void Job17_TNTRun_WhenTheOtherPlayerLeavesTheOneLeftWins()
	{
		Boot(GameMode.GameList.TNTRun);
		Room();
		PhotonServer.Leave(Second());
		Engine.Frame();
		Assert.Equal(1, PlayerPrefsSystem.GetMoney());
		Assert.True(Shows("+1") && Shows(PhotonNetwork.playerName + " Won"));
	}

	[Fact]
	public void Job17_TNTRun_ALateJoinerGetsTheFallenBlocksWhereTheyAre()
	{
		Boot(GameMode.GameList.TNTRun);
		Room();
		TNTRunMode run = RoundSystem.instance.GetComponent<TNTRunMode>();
		PhotonServer.Join("Second");
		PhotonServer.Rpc(PhotonNetwork.player, run.photonView, "PhotonOnTriggerBlock", 1);
		PhotonServer.Rpc(PhotonNetwork.player, run.photonView, "PhotonOnTriggerBlock", 2);
		PhotonServer.Rpc(PhotonNetwork.player, run.photonView, "PhotonOnTriggerBlock", 2);
		// Block 1 is triggered once and block 2 twice, and the call with 99 must not stop the
		// test.
		PhotonServer.Rpc(PhotonNetwork.player, run.photonView, "PhotonOnTriggerBlock", 99);
		PhotonServer.Join("Late");
		// The master sends the late joiner the fallen blocks as one string, taken from the last
		// such call.
		string fallen = (string)PhotonServer.sent.Last(s => s.method == "ConnectPlayerCrashBlocks" && s.target == "Late").args[0];
		// All blocks are reset to -7 first, so the values below show only what the string
		// restores: one fall is 5 lower, two falls 10 lower.
		run.blocks.ForEach(b => b.position = new Vector3(b.position.x, -7f, b.position.z));
		PhotonServer.Rpc(PhotonNetwork.masterClient, run.photonView, "ConnectPlayerCrashBlocks", fallen);
		// A string that is not JSON changes no block.
		PhotonServer.Rpc(PhotonNetwork.masterClient, run.photonView, "ConnectPlayerCrashBlocks", "not json");
		Assert.Equal(new[] { -7f, -12f, -17f, -7f }, run.blocks.Take(4).Select(b => b.position.y));
		PhotonServer.Rpc(PhotonNetwork.player, run.photonView, "PhotonOnTriggerBlock", 2);
		Assert.Equal(-7f, run.blocks[2].position.y);
	}

	[Fact]
	public void Job18_Spectator_OrbitsTheDeathPointNextPlayerOnFireAndStopsAtWalls()
	{
		PlayerController p = Spawn();
		PlayerController enemy = Scenes.Remote("Enemy", PlayerController.TeamList.RedTeam, new Vector3(0f, 1f, 10f));
		for (int death = 1; death <= 2; death++)
		{
			Engine.Run(3.5f);
			PhotonServer.Rpc(enemy.photonView.owner, p.photonView, "PhotonDamage", 100, 0);
			Engine.Run(0.2f);
			// The camera instance is private, so it is read by reflection.
			SpectateCamera cam = (SpectateCamera)typeof(SpectateCamera).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.Equal(new Vector3(-2f, 1f, -15f), cam.transform.position);
			Engine.Press(KeyCode.Mouse0);
			Engine.Run(0.1f);
			Engine.Release(KeyCode.Mouse0);
			// A fire click moves the camera to the next living player.
			Assert.Same(enemy.transform, cam.target);
			if (death == 1)
			{
				BoxCollider wall = Make<BoxCollider>("Wall");
				wall.transform.position = new Vector3(0f, 1f, 5f);
				wall.size = new Vector3(10f, 10f, 0.2f);
				Engine.Run(0.1f);
				// The wall at z 5, between camera and enemy, pulls the camera in to about 4.65
				// units from the enemy.
				Assert.Equal(4.65f, Vector3.Distance(cam.transform.position, enemy.transform.position), 2);
				Object.Destroy(wall.gameObject);
			}
			Engine.Run(3f);
		}
	}
}
