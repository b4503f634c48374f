/*
 * Drives a spawned local player through the engine harness by setting axes, pressing keys and
 * running simulated time, then asserts on transforms, events, played sounds, network traffic and
 * on-screen text. Every test begins with the base class's Spawn, which boots a team deathmatch,
 * creates a room and clicks the blue team button. Remote players come from Scenes.Remote and are
 * fed state through PhotonServer.Stream and Rpc. Outgoing traffic is read back from
 * PhotonServer.written and PhotonServer.sent.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
	[Fact]
	public void Job04_Controller_WalksJumpsFallsAndReportsTheLanding()
	{
		PlayerController p = Spawn();
		Vector3 start = p.playerTransform.position;
		float landing = 0f;
		// Keeps the float payload of the last qPlayerGrounded event, which must land in the 7 to 9
		// range after the jump.
		EventSystem.AddEventListener("qPlayerGrounded", e => landing = (float)e);
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		Engine.SetAxis("Vertical", 0f);
		// One second at full Vertical axis must carry the player 6 units along z, compared at zero
		// decimals.
		Assert.Equal(start.z + 6f, p.playerTransform.position.z, 0);
		Assert.True(p.playerController.isGrounded);
		Engine.Press(KeyCode.Space);
		Engine.Run(0.3f);
		Engine.Release(KeyCode.Space);
		Assert.True(p.playerTransform.position.y > start.y + 1f);
		Engine.Run(1.5f);
		// After 1.5 more seconds the player is back at the starting height to 2 decimals, so it
		// has landed.
		Assert.Equal(start.y, p.playerTransform.position.y, 2);
		Assert.InRange(landing, 7f, 9f);
	}

	[Fact]
	public void Job04_Controller_AStoppedPlayerStillFallsButDoesNotWalk()
	{
		PlayerController p = Spawn();
		// With ActivePlayer set to false, gravity still pulls the raised player down, but the
		// Vertical axis adds no z movement, so it ends exactly at (-2, 1, 0).
		EventSystem.Dispatch("ActivePlayer", false);
		p.playerTransform.position += Vector3.up * 2f;
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		Assert.Equal(new Vector3(-2f, 1f, 0f), p.playerTransform.position);
	}

	[Fact]
	public void Job05_Camera_LooksWithTheSavedSensitivityWithinThePitchLimits()
	{
		PlayerController p = Spawn();
		// The saved sensitivity only reaches the camera once UpdateOptions is dispatched, so the
		// dispatch must follow the save.
		PlayerPrefsSystem.SetSensitivity(new Vector2(0.3f, 0.7f));
		EventSystem.Dispatch("UpdateOptions");
		Engine.SetAxis("Mouse X", 1f);
		Engine.SetAxis("Mouse Y", 0.5f);
		Engine.Run(0.1f);
		Engine.SetAxis("Mouse X", 0f);
		Engine.SetAxis("Mouse Y", 0f);
		Engine.Run(0.1f);
		float yaw = p.playerTransform.eulerAngles.y;
		Assert.True(yaw > 10f);
		// Pitch shows as just below 360 and must equal the yaw turned: a yaw of 12 gives a pitch
		// of 348.
		Assert.Equal(360f - yaw, p.playerCamera.transform.localEulerAngles.x, 2);
		Engine.SetAxis("Mouse Y", -50f);
		Engine.Run(0.1f);
		// A large downward Mouse Y must clamp the pitch at 90.
		Assert.Equal(90f, p.playerCamera.transform.localEulerAngles.x, 1);
	}

	[Fact]
	public void Job05_Camera_BobStepsFootstepsDipsOnHardLandingsAndRecoils()
	{
		PlayerController p = Spawn();
		Transform eye = p.playerCamera.transform;
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(1.5f);
		Engine.SetAxis("Vertical", 0f);
		Engine.Run(1f);
		Assert.Contains(p.playerSoundSource.played, c => c.name == "Footstep");
		// A landing value of 2 leaves the eye at its rest height of 0.6, while 10 must dip it
		// below 0.3.
		p.playerCamera.ControllerGrounded(2f);
		Engine.Frame();
		Assert.Equal(0.6f, eye.localPosition.y, 3);
		p.playerCamera.ControllerGrounded(10f);
		Engine.Run(0.2f);
		Assert.True(eye.localPosition.y < 0.3f);
		// The recoil tilts the view up, which reads as a pitch between 350 and 359.
		p.playerCamera.AddForceRotation(10f);
		Engine.Run(0.2f);
		Assert.InRange(eye.localEulerAngles.x, 350f, 359f);
		Engine.Run(2f);
		Assert.Equal(0.6f, eye.localPosition.y, 2);
	}

	[Fact]
	public void Job06_WeaponView_DrawsSwaysBackToRestAndTakesNamedPoses()
	{
		PlayerController p = Spawn();
		// The equipped weapon is the one whose model is active.
		qWeapon weapon = p.playerWeapons.weapons.Find(w => w.model.activeSelf).model.GetComponent<qWeapon>();
		Transform t = weapon.transform;
		// Toggling the object off and on restarts the draw from awakeWeaponPosition, and it
		// settles at -0.3 within 1.5 seconds.
		weapon.gameObject.SetActive(false);
		weapon.gameObject.SetActive(true);
		Assert.Equal(weapon.awakeWeaponPosition, t.localPosition);
		Engine.Run(1.5f);
		Assert.Equal(-0.3f, t.localPosition.y, 2);
		EventSystem.Dispatch("qWeaponState", "Reload");
		Engine.Run(1.5f);
		Assert.Equal((-0.6f, 30f), ((float)System.Math.Round(t.localPosition.y, 2), (float)System.Math.Round(t.localEulerAngles.x)));
		// An unknown pose name leaves the Reload pose in place.
		weapon.GetComponent<qWeaponState>().OnSelectState("NoSuchPose");
		Engine.Run(0.5f);
		Assert.Equal(-0.6f, t.localPosition.y, 2);
		weapon.GetComponent<qWeaponState>().OnSelectState("Default");
		Engine.Run(2f);
		// A hard landing dips the weapon below -0.33, and after two seconds it returns to -0.3.
		weapon.ControllerGrounded(10f);
		Engine.Run(0.1f);
		Assert.True(t.localPosition.y < -0.33f);
		Engine.Run(2f);
		Assert.Equal(-0.3f, t.localPosition.y, 2);
	}

	[Fact]
	public void Job14_Player_SendsItsStateFollowsARemoteOneAndTakesDamageAfterSpawnProtection()
	{
		PlayerController p = Spawn();
		PlayerController enemy = Scenes.Remote("Enemy", PlayerController.TeamList.RedTeam, new Vector3(0f, 1f, 10f));
		Engine.Frame();
		// The last state written for this view holds the team at index 0 and the position at index
		// 1.
		object[] state = PhotonServer.written[p.photonView];
		Assert.Equal(PlayerController.TeamList.BlueTeam, state[0]);
		Assert.Equal(p.playerTransform.position, state[1]);
		Assert.Equal(("Enemy", LayerSystem.playerPhoton), (enemy.name, enemy.gameObject.layer));
		PhotonServer.Stream(enemy.photonView, new PhotonStream(false, PlayerController.TeamList.RedTeam, new Vector3(3f, 1f, 10f), Quaternion.identity, 0f, true));
		Engine.Run(1f);
		Assert.Equal(3f, enemy.playerTransform.position.x, 2);
		// Damage that arrives while spawn protection is on leaves p.height at 100.
		PhotonServer.Rpc(enemy.photonView.owner, p.photonView, "PhotonDamage", 30, 0);
		Assert.Equal(100, (int)p.height);
		Engine.Run(3f);
		PhotonServer.Rpc(enemy.photonView.owner, p.photonView, "PhotonDamage", 30, 0);
		// After three seconds the 30 damage applies, and the -5 does not raise health, so the
		// screen reads 70.
		PhotonServer.Rpc(enemy.photonView.owner, p.photonView, "PhotonDamage", -5, 0);
		Engine.Frame();
		Assert.True(Shows("Health 70"));
	}

	[Fact]
	public void Job14_Player_HitZonesMultiplyTheDamageSentToTheOwner()
	{
		Spawn();
		PlayerController enemy = Scenes.Remote("Enemy", PlayerController.TeamList.RedTeam, new Vector3(0f, 1f, 10f));
		// RequireReceiver makes the call throw if a child has no Damage handler. Children 5 and 6
		// must scale the same 10 into the 20-29 and 10-19 ranges.
		enemy.playerSkin.transform.GetChild(5).SendMessage("Damage", 10, SendMessageOptions.RequireReceiver);
		enemy.playerSkin.transform.GetChild(6).SendMessage("Damage", 10, SendMessageOptions.RequireReceiver);
		var hits = PhotonServer.sent.FindAll(s => s.method == "PhotonDamage" && s.target == "Enemy");
		Assert.InRange((int)hits[0].args[0], 20, 29);
		Assert.InRange((int)hits[1].args[0], 10, 19);
	}

	[Fact]
	public void Job14_Player_FallingIntoTheDeadZoneKills()
	{
		PlayerController p = Spawn();
		// The wait lets spawn protection run out before the drop.
		Engine.Run(3.5f);
		p.playerTransform.position = new Vector3(100f, 0f, 100f);
		Engine.Run(3f);
		Assert.False(p.gameObject.activeSelf);
		Assert.True(Shows(PhotonNetwork.playerName + " dead"));
	}

	[Fact]
	public void Job15_Skin_AnimatesARemoteWalkerWearsItsTeamAndHidesTheOwnBody()
	{
		PlayerController p = Spawn();
		PlayerController enemy = Scenes.Remote("Enemy", PlayerController.TeamList.RedTeam, new Vector3(0f, 1f, 10f));
		PlayerSkin skin = enemy.playerSkin;
		PhotonServer.Rpc(enemy.photonView.owner, enemy.photonView, "PhotonSetSkin", (int)PlayerController.TeamList.RedTeam, 0);
		Assert.Equal("Red0", skin.meshAtlas[0].GetComponent<MeshRenderer>().material.mainTexture.name);
		PhotonServer.Stream(enemy.photonView, new PhotonStream(false, PlayerController.TeamList.RedTeam, new Vector3(0f, 1f, 10f), Quaternion.identity, 0f, true));
		float swing = 0f;
		for (int i = 0; i < 50; i++)
		{
			Engine.Frame();
			// Min(x, 360 - x) turns an angle into its distance from rest, so 350 counts as 10.
			swing = Mathf.Max(swing, Mathf.Min(skin.leftLeg.localEulerAngles.x, 360f - skin.leftLeg.localEulerAngles.x));
		}
		Assert.True(swing > 10f);
		// Once the last flag is false, the legs must come back to 0 within five seconds.
		PhotonServer.Stream(enemy.photonView, new PhotonStream(false, PlayerController.TeamList.RedTeam, new Vector3(0f, 1f, 10f), Quaternion.identity, 0f, false));
		Engine.Run(5f);
		Assert.Equal(0f, skin.leftLeg.localEulerAngles.x, 1);
		// The local player's own body stays hidden.
		Assert.False(p.playerSkin.gameObject.activeSelf);
	}
}
