/*
 * Checks the smaller services: pooled sounds, timers, levels, events, the anti-cheat sample, scene
 * lists, texture and mesh effects, gizmos, UI and trigger events, and small helpers and plain
 * types. Each test builds its objects with Make or by hand, advances time with Engine and checks
 * the result directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.GUI;
using ExitGames.Client.Photon.Chat;
using Prime31;
using ProGrids2;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ServiceTests : Play
{
	[Fact]
	public void Job19_Sounds_PlayPoolPauseUnpauseStopAndVolume()
	{
		Boot();
		Room();
		Transform holder = new GameObject("Holder").transform;
		qSoundManager.Play("Win", holder);
		GameObject sound = holder.GetChild(0).gameObject;
		Assert.Equal(("SoundObject Win", "Win"), (sound.name, sound.GetComponent<AudioSource>().clip.name));
		// After 2.1 seconds the clip has ended and its object is turned off rather than destroyed.
		Engine.Run(2.1f);
		Assert.False(sound.activeSelf);
		qSoundManager.Play("Win", holder);
		// Playing again reuses that turned-off object instead of adding a new one.
		Assert.Same(sound, holder.GetChild(0).gameObject);
		Engine.Run(0.5f);
		// Paused after 0.5 seconds, the sound stays on through 3 more seconds; after unpausing,
		// 0.5 plus 1.4 seconds is still short of its end and 0.2 more passes it.
		qSoundManager.Pause("Win");
		Engine.Run(3f);
		Assert.True(sound.activeSelf);
		qSoundManager.UnPause("Win");
		Engine.Run(1.4f);
		Assert.True(sound.activeSelf);
		Engine.Run(0.2f);
		Assert.False(sound.activeSelf);
		qSoundManager.Play("Lose", holder);
		GameObject lose = holder.GetChild(0).gameObject;
		qSoundManager.Stop("Lose");
		Assert.False(lose.activeSelf);
		qSoundManager.Play("NoSuchSound");
		// A clip added under a name already listed does not replace the first one.
		qSoundManager.AddSoundList("Win", new AudioClip("Other", 1f));
		qSoundManager.Play("Win", holder);
		Assert.Equal("Win", holder.GetChild(0).GetComponent<AudioSource>().clip.name);
		UnityEngine.Object.Destroy(holder.gameObject);
		Engine.Frame();
		Transform other = new GameObject("Other").transform;
		// The volume fades in: between 0.3 and 0.5 at half a second, and 0.8 after 1.1 seconds.
		qSoundManager.Play("Win", 1f, 0.8f, false, 1f, Vector3.zero, other);
		AudioSource faded = other.GetChild(0).GetComponent<AudioSource>();
		Engine.Run(0.5f);
		Assert.InRange(faded.volume, 0.3f, 0.5f);
		Engine.Run(0.6f);
		Assert.Equal(0.8f, faded.volume);
		qSoundManager.Stop("Win");
		Assert.False(faded.gameObject.activeSelf);
		qSoundManager.SetGlobalVolume(0.4f);
		Assert.Equal(0.4f, qSoundManager.GetGlobalVolume());
	}

	[Fact]
	public void Job20_Timer_FiresAfterItsGameTimeAndAtTheEndOfTheFrame()
	{
		Boot();
		bool later = false, next = false;
		// InNextFrame does not run at once but waits for the end of the frame, while the
		// one-second timer fires between 0.9 and 1.1 seconds of game time.
		qTimer.In(1f, () => later = true);
		qTimer.InNextFrame(() => next = true);
		Assert.False(next);
		Engine.Frame();
		Assert.True(next);
		Engine.Run(0.9f);
		Assert.False(later);
		Engine.Run(0.2f);
		Assert.True(later);
	}

	[Fact]
	public void Job22_Level_ExperienceRaisesTheLevelAndStopsAtTheMax()
	{
		Boot();
		PlayerLevel level = Make<PlayerLevel>();
		Engine.Frame();
		int exp = 0, levels = 0;
		EventSystem.AddEventListener("UpExp", () => exp++);
		EventSystem.AddEventListener("UpLevel", () => levels++);
		// 200 then 100 experience give level 2 with 50 experience and 500 needed next; each call
		// fires UpExp and the rise fires UpLevel once.
		PlayerLevel.SetExp(200);
		PlayerLevel.SetExp(100);
		Assert.Equal((50, 2, 500, 2, 1), (PlayerLevel.GetExp(), PlayerLevel.GetLevel(), PlayerLevel.GetNextExpLevel(), exp, levels));
		// At level 30 further experience fires no UpExp.
		level.level = 30;
		PlayerLevel.SetExp(10);
		Assert.Equal((500, 2), (PlayerLevel.GetExp(), exp));
	}

	[Fact]
	public void Job22_Events_RunInTheOrderAddedAndSkipDestroyedListeners()
	{
		Boot();
		qWeapon weapon = Make<qWeapon>();
		weapon.enabled = false;
		qWeaponState state = weapon.gameObject.AddComponent<qWeaponState>();
		state.states.Add(new qWeaponState.WeaponClass { name = "Up", weaponPosition = Vector3.up });
		string seen = null;
		// This listener is added after qWeaponState's, so it runs second and already sees the
		// weapon moved to the Up position, y 1.
		EventSystem.AddEventListener("qWeaponState", v => seen = weapon.weaponPosition.y + " " + v);
		EventSystem.Dispatch("qWeaponState", "Up");
		Assert.Equal("1 Up", seen);
		weapon.weaponPosition = Vector3.zero;
		// Once the state component is destroyed at the end of the frame, its listener is skipped
		// and the weapon stays at zero.
		UnityEngine.Object.Destroy(state);
		Engine.Frame();
		EventSystem.Dispatch("qWeaponState", "Up");
		Assert.Equal(Vector3.zero, weapon.weaponPosition);
	}

	[Fact]
	public void Job24_CheatTest_ShowsARandomNumberAndCatchesATamperedValue()
	{
		Boot();
		TextWriter console = Console.Out;
		// Console output is captured to read what the component prints, and restored in finally so
		// later tests write to the real console.
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			CheatTest test = Make<CheatTest>();
			Engine.Frame();
			Engine.Frame();
			Assert.Contains("True" + Environment.NewLine + "False", output.ToString());
			Engine.Click(110f, 50f);
			Engine.Frame();
			Engine.Frame();
			Assert.InRange((int)test.n, 1, 98);
			Assert.True(Shows(test.n.ToString()));
			object n = test.n;
			// The private field is set on a boxed copy that is then unboxed back, since SetValue
			// on an unboxed struct copy would change nothing the test keeps.
			typeof(ObscuredInt).GetField("plain", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(n, 5000);
			test.n = (ObscuredInt)n;
			Engine.Frame();
			Assert.Contains("Cheat", output.ToString());
		}
		finally
		{
			Console.SetOut(console);
		}
	}

	[Fact]
	public void Job25_SceneList_SpaceStepsThroughTheModesScenesAndWraps()
	{
		Boot();
		// Starting from a scene not in the TNT Run list, Space steps to TNTSky, then TNTLava, then
		// wraps to TNTSky.
		Test test = Make<Test>();
		test.mode = GameMode.GameList.TNTRun;
		test.scene = "Nowhere";
		Engine.Frame();
		string[] seen = new string[3];
		for (int i = 0; i < 3; i++)
		{
			Engine.Press(KeyCode.Space);
			Engine.Frame();
			Engine.Release(KeyCode.Space);
			seen[i] = test.scene;
		}
		Assert.Equal(new[] { "TNTSky", "TNTLava", "TNTSky" }, seen);
		Assert.Equal("TDMCity", SceneList.GetNextScene(GameMode.GameList.TeamDeathMatch));
	}

	[Fact]
	public void Job26_SkinAtlas_CropsTheRectIntoANewMaterial()
	{
		Boot();
		csSkinAtlas atlas = Make<csSkinAtlas>();
		atlas.atlas = new Texture2D(64, 64);
		// Pixel (10, 20) lies inside the rect starting at (8, 16), so it lands at (2, 4) in the 4
		// by 8 crop.
		atlas.atlas.SetPixel(10, 20, new Color(1f, 0f, 0f));
		atlas.test = new Rect(8f, 16f, 4f, 8f);
		atlas.testMesh = Make<MeshRenderer>();
		Material before = atlas.testMesh.material;
		atlas.isUpdate = true;
		Engine.Frame();
		Assert.Equal((4, 8), (atlas.selectTexture.width, atlas.selectTexture.height));
		Assert.Equal(new Color(1f, 0f, 0f), atlas.selectTexture.GetPixel(2, 4));
		Assert.Same(atlas.selectTexture, atlas.testMesh.material.mainTexture);
		// The mesh gets a new material holding the crop instead of a change to the old one.
		Assert.NotSame(before, atlas.testMesh.material);
	}

	[Fact]
	public void Job27_HueCube_ColoursEveryVertexFromTheList()
	{
		Boot();
		Vector3 a = Vector3.zero, b = new Vector3(1f, 0f, 0f), c = Vector3.up, d = new Vector3(1f, 1f, 0f);
		pb_Object pb = pb_Object.CreateInstanceWithPoints(new[] { a, b, c, d, b, d, Vector3.one, new Vector3(1f, 0f, 1f) });
		HueCube hue = pb.gameObject.AddComponent<HueCube>();
		hue.pb = pb;
		hue.mColors = new[] { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f) };
		Engine.Frame();
		Assert.All(pb.mesh.colors, x => Assert.Contains(x, hue.mColors));
	}

	[Fact]
	public void Job28_LightFlicker_TogglesTheLightEveryInterval()
	{
		Boot();
		WFX_LightFlicker flicker = Make<WFX_LightFlicker>();
		flicker.time = 0.1f;
		Light light = flicker.GetComponent<Light>();
		int toggles = 0;
		// With a 0.1 second interval, 1.1 seconds give about 10 toggles; the range 8 to 10 allows
		// for frame timing.
		for (bool last = light.enabled; Time.time < 1.1f; last = light.enabled)
		{
			Engine.Frame();
			if (light.enabled != last) toggles++;
		}
		Assert.InRange(toggles, 8, 10);
	}

	[Fact]
	public void Job29_Billboard_TurnsACopyOfTheMeshToTheCamera()
	{
		Boot();
		Mesh quad = new Mesh { vertices = new[] { new Vector3(1f, 0f, 0f), Vector3.up } };
		ParticleSystemRenderer particles = Make<ParticleSystemRenderer>("Particles");
		particles.mesh = quad;
		particles.gameObject.AddComponent<WFX_ParticleMeshBillboard>();
		// The camera is turned 90 degrees about y, so the vertex (1, 0, 0) becomes (0, 0, -1) in
		// the copy while the original mesh keeps its vertices.
		Make<Camera>("Viewer").transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Engine.Frame();
		Assert.NotSame(quad, particles.mesh);
		Assert.Equal(new Vector3(1f, 0f, 0f), quad.vertices[0]);
		Assert.Equal(new Vector3(0f, 0f, -1f), particles.mesh.vertices[0]);
	}

	[Fact]
	public void Job30_Gizmos_DrawEachTypeWithItsColourAndHalveSpheres()
	{
		Boot();
		foreach (GizmoType type in Enum.GetValues(typeof(GizmoType))) GizmoTypeDrawer.Draw(Vector3.one, type, new Color(1f, 0f, 0f), 2f);
		Assert.Equal(new[] { "Cube", "Sphere", "WireCube", "WireSphere" }, Engine.gizmos.Select(g => g.shape));
		// Spheres are drawn at half the given size, so size 2 gives 1 while cubes keep 2.
		Assert.Equal(new[] { 2f, 1f, 2f, 1f }, Engine.gizmos.Select(g => g.size.x));
		Assert.All(Engine.gizmos, g => Assert.Equal(new Color(1f, 0f, 0f), g.color));
	}

	[Fact]
	public void Job31_Events_ClickInvokesAndTriggerAnswersOnlyThePlayerLayer()
	{
		Boot();
		int clicks = 0, triggers = 0;
		UIClickEvent click = Make<UIClickEvent>();
		click.click = new UnityEvent();
		click.click.AddListener(() => clicks++);
		click.gameObject.SendMessage("OnClick");
		TriggerEvent trigger = Make<TriggerEvent>();
		trigger.triggerEvent = new UnityEvent();
		trigger.triggerEvent.AddListener(() => triggers++);
		BoxCollider other = Make<BoxCollider>();
		// The first enter is ignored because the collider is not yet on the player layer; only the
		// second counts.
		trigger.gameObject.SendMessage("OnTriggerEnter", other);
		other.gameObject.layer = LayerSystem.player;
		trigger.gameObject.SendMessage("OnTriggerEnter", other);
		Assert.Equal((1, 1), (clicks, triggers));
	}

	class Friend : FriendInfo
	{
		public Friend(bool online, string room)
		{
			Name = "Neo";
			IsOnline = online;
			Room = room;
		}
	}

	[Fact]
	public void Job32_Helpers_AndPlainTypes()
	{
		Boot();
		Transform a = new GameObject("A").transform;
		Assert.True(PGExtensions.Contains(new[] { a }, a));
		Assert.False(PGExtensions.Contains(new[] { a }, new GameObject("B").transform));
		Assert.Equal(6f, new Vector3(1f, 2f, 3f).Sum());
		Camera cam = Make<Camera>();
		Assert.Equal((true, false, false), (cam.InFrustum(new Vector3(0f, 0f, 5f)), cam.InFrustum(new Vector3(0f, 0f, -5f)), cam.InFrustum(new Vector3(50f, 0f, 5f))));
		Transform child = new GameObject("Child").transform;
		child.parent = a;
		a.gameObject.SetActive(false);
		Assert.False(child.gameObject.GetActive());
		// Friends print as offline when not online, on master when online with an empty room, and
		// playing when in a room.
		Assert.Equal(new[] { "Neo\t is: offline", "Neo\t is: on master", "Neo\t is: playing" }, new[] { new Friend(false, "Room"), new Friend(true, ""), new Friend(true, "Room") }.Select(f => f.ToString()));
		Assert.Equal(255, (int)CustomAuthenticationType.None);
		Assert.Equal((7000, 3, 5), ((int)GPGRoomUpdateStatus.STATUS_REAL_TIME_CONNECTION_FAILED, (int)GPGLeaderboardTimeScope.AllTime, (int)GPGQuestState.Failed));
	}
}
