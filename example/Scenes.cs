// The host's part that Unity's scene and prefab files would play: the lobby, the maps of both modes
// and the prefabs, built in code on the engine stand-in. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static class Scenes
{
	public const string Lobby = "Lobby";

	/// <summary>A fresh start: statics reset, prefs in the given file, scenes and prefabs registered, the lobby loaded.</summary>
	public static void Boot(GameMode.GameList mode, string prefs = "PlayerPrefs.json")
	{
		// Engine.Reset gets the assembly that holds ConnectTest.
		Engine.Reset(typeof(ConnectTest).Assembly);
		PlayerPrefs.path = prefs;
		// This must come before any GetNextScene call, which reads the dictionary Init fills.
		SceneList.Init();
		// A null scene gives the first map: IndexOf(null) is -1, and (-1 + 1) % count is 0.
		Engine.Scene(Lobby, () => BuildLobby(SceneList.GetNextScene(mode, null)));
		foreach (GameMode.GameList m in Enum.GetValues(typeof(GameMode.GameList)))
		{
			// This walks each mode's maps until GetNextScene wraps back to the first. With TDMCity
			// and TDMForest it goes TDMCity, then TDMForest, then (1 + 1) % 2 = 0, which is
			// TDMCity again, and stops.
			string first = SceneList.GetNextScene(m, null), s = first;
			do
			{
				// The copy is needed because the lambda runs when the scene loads. By then s holds
				// the first scene again, so capturing s would build every map under one name.
				string name = s;
				Engine.Scene(name, () => Map(m, name));
				s = SceneList.GetNextScene(m, s);
			} while (s != first);
		}
		Engine.Prefab("Player/Player", Player);
		// These resource paths are the ones Map and Weapon later pass to Resources.Load.
		// Registering them here lets those loads find the prefabs.
		Engine.Prefab("Player/SpectateCamera", () => Camera("SpectateCamera").AddComponent<SpectateCamera>().gameObject);
		Engine.Prefab("Sound/SoundObject", () => Child(null, "SoundObject").AddComponent<AudioSource>().gameObject.AddComponent<qSoundObject>().gameObject);
		foreach (WeaponData.WView v in Views()) Engine.Prefab("Weapon/" + v, () => ModelSystem(Child(null, v.ToString()), v).gameObject);
		Application.LoadLevel(Lobby);
		Engine.Frame();
	}

	/// <summary>A remote player joins with a team, and its player appears at the position.</summary>
	public static PlayerController Remote(string name, PlayerController.TeamList team, Vector3 position)
	{
		PhotonPlayer p = PhotonServer.Join(name);
		PhotonCustomValue.SetTeam(p, team);
		GameObject g = PhotonServer.Instantiate("Player/Player", p, position);
		// This gives the new player's view one stream carrying its team and position.
		PhotonServer.Stream(g.GetComponent<PhotonView>(), new PhotonStream(false, team, position, Quaternion.identity, 0f, false));
		return g.GetComponent<PlayerController>();
	}

	/// <summary>
	/// Enum.GetValues returns the weapon views in value order. The lobby models, the weapon sounds
	/// and each player's weapon list therefore all share one order.
	/// </summary>
	public static WeaponData.WView[] Views() { return (WeaponData.WView[])Enum.GetValues(typeof(WeaponData.WView)); }

	static void BuildLobby(string map)
	{
		ConnectTest connect = Child(null, "Connect").AddComponent<ConnectTest>();
		connect.version = "1.0";
		connect.levelName = map;
		GameObject weaponCamera = Camera("WeaponCamera");
		// Each model sits two units in front of the weapon camera. mWeaponCamera.Capture turns on
		// only the model whose weapon matches the one asked for.
		weaponCamera.AddComponent<mWeaponCamera>().weapons = Views().Select(v => ModelSystem(Child(weaponCamera, v.ToString(), Vector3.forward * 2f), v)).ToArray();
		Child(null, "Ads").AddComponent<AdSystem>();
	}

	static void Map(GameMode.GameList mode, string name)
	{
		bool tnt = mode == GameMode.GameList.TNTRun;
		// Spawns stand one unit above the floor. The TNT blocks' tops are at -6.5, since each is
		// centred at -7 and 1 tall. The ground's top is at 0, since it is centred at -0.5 and 1
		// tall.
		float y = tnt ? -5.5f : 1f;
		GameObject map = Child(null, name);
		GlobalMapData data = map.AddComponent<GlobalMapData>();
		data.spawnsBlue = new[] { Child(map, "BlueSpawn", new Vector3(-2f, y, 0f)).transform };
		data.spawnsRed = new[] { Child(map, "RedSpawn", new Vector3(2f, y, 0f)).transform };
		data.spawns = new[] { Child(map, "Spawn", new Vector3(0f, y, 2f)).transform };
		// The dead zone spans y -45 to -35 and is 200 units wide. It catches anything that falls
		// off either kind of map.
		Box(map, "DeadZone", new Vector3(0f, -40f, 0f), new Vector3(200f, 10f, 200f), true).AddComponent<DeadTrigger>();

		GameObject round = Child(null, "Round");
		round.AddComponent<PhotonView>();
		RoundSystem roundSystem = round.AddComponent<RoundSystem>();
		roundSystem.gameMode = mode;
		roundSystem.mapCamera = Camera("MapCamera");
		if (tnt)
		{
			TNTRunMode run = round.AddComponent<TNTRunMode>();
			run.roundScript = roundSystem;
			for (int i = 0; i < 9; i++)
			{
				// TNT blocks are named by their index; a trigger on top tells the mode a player stands there.
				Transform block = Box(map, i.ToString(), new Vector3(i % 3 * 2f - 2f, -7f, i / 3 * 2f - 2f), new Vector3(2f, 1f, 2f), false).transform;
				// The trigger spans 0.4 to 0.8 above the block's centre, so it sits just over the
				// block's top face at 0.5. At 1.8 wide it stays inside the block's edges.
				TriggerEvent trigger = Box(block.gameObject, "Top", Vector3.up * 0.6f, new Vector3(1.8f, 0.4f, 1.8f), true).AddComponent<TriggerEvent>();
				trigger.triggerEvent = new UnityEvent();
				// block is declared inside the loop, so each listener reports its own block.
				trigger.triggerEvent.AddListener(() => run.OnTriggerBlock(block));
				run.blocks.Add(block);
			}
		}
		else
		{
			Box(map, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 60f), false);
			TeamDeathMatch deathMatch = round.AddComponent<TeamDeathMatch>();
			deathMatch.roundScript = roundSystem;
			deathMatch.maxTeamScore = 10;
		}

		GameObject hud = Child(null, "HUD");
		hud.AddComponent<UIMenu>();
		hud.AddComponent<UIAim>();
		GameObject sounds = Child(null, "Sounds");
		WeaponArraySounds weaponSounds = sounds.AddComponent<WeaponArraySounds>();
		weaponSounds.pistol = new List<AudioClip> { new AudioClip("Pistol0", 0.3f), new AudioClip("Pistol1", 0.3f) };
		weaponSounds.assaultRifle = new List<AudioClip> { new AudioClip("Rifle0", 0.3f), new AudioClip("Rifle1", 0.3f) };
		qSoundManager manager = sounds.AddComponent<qSoundManager>();
		// This loads the SoundObject prefab that Boot registered. Boot finishes before any map
		// loads.
		manager.soundObject = (GameObject)Resources.Load("Sound/SoundObject");
		manager.soundList = new[] { "Win", "Lose", "DeathPlayer" }.Select(n => new qSoundManager.SoundClass { name = n, clips = new[] { new AudioClip(n, 2f) } }).ToList();
	}

	static GameObject Player()
	{
		GameObject root = Child(null, "Player");
		root.layer = LayerSystem.player;
		root.tag = "SpectateCamera";
		root.AddComponent<CharacterController>();
		qController move = root.AddComponent<qController>();
		move.enabled = false;
		root.AddComponent<PhotonView>();
		AudioSource source = root.AddComponent<AudioSource>();
		WeaponSounds sounds = root.AddComponent<WeaponSounds>();
		sounds.source = source;
		sounds.sounds = Views().Select(v => new WeaponSounds.SoundsClass { weapon = v, reload = new AudioClip("Reload", 1f), emptyAmmo = new AudioClip("EmptyAmmo", 0.2f) }).ToList();
		WeaponSelect select = root.AddComponent<WeaponSelect>();
		PlayerController player = root.AddComponent<PlayerController>();
		select.playerController = player;
		player.playerController = move;
		player.playerTransform = root.transform;
		player.playerSoundSource = source;
		player.playerWeapons = select;
		player.footstepSounds = new[] { new AudioClip("Footstep", 0.3f) };
		player.photon = new PlayerController.PhotonClass();

		GameObject eye = Camera("Camera", root, Vector3.up * 0.6f);
		eye.SetActive(false);
		qCamera look = eye.AddComponent<qCamera>();
		look.rootPlayer = root.transform;
		// This copies the eye offset set just above, 0.6 up from the root.
		look.cameraPosition = eye.transform.localPosition;
		look.bobRate = new Vector3(0f, 1f, 0f);
		look.bobAmplitude = new Vector3(0f, 1f, 0f);
		look.bobSpeed = 1f;
		player.playerCamera = look;

		GameObject body = Child(root, "Skin");
		// One assignment sets both the controller's playerSkin and the local variable.
		PlayerSkin skin = player.playerSkin = body.AddComponent<PlayerSkin>();
		skin.playerController = player;
		skin.leftHand = Child(body, "LeftHand").transform;
		skin.rightHand = Child(body, "RightHand").transform;
		skin.leftLeg = Child(body, "LeftLeg").transform;
		skin.rightLeg = Child(body, "RightLeg").transform;
		skin.meshAtlas = new[] { Atlas(Child(body, "Body")) };
		// The head zone is a 0.5 cube 0.75 above the body's centre and uses Plus damage. The chest
		// zone below sits at the centre and uses Normal.
		HitZone(body, player, "Head", new Vector3(0f, 0.75f, 0f), Vector3.one * 0.5f, PlayerDamageSystem.DamageList.Plus);
		HitZone(body, player, "Chest", Vector3.zero, new Vector3(0.8f, 1f, 0.5f), PlayerDamageSystem.DamageList.Normal);

		// Weapons are built last because Weapon reads player.playerCamera and
		// player.playerController. Both of those are set earlier in this method.
		select.weapons = Views().Select(v => Weapon(eye, v, player, sounds, skin.rightHand)).ToList();
		return root;
	}

	static WeaponSelect.WeaponClass Weapon(GameObject eye, WeaponData.WView view, PlayerController player, WeaponSounds sounds, Transform hand)
	{
		// Each weapon is a child of the eye camera at the same hand offset. It starts inactive.
		GameObject g = Child(eye, view.ToString(), new Vector3(0.3f, -0.3f, 0.5f));
		g.SetActive(false);
		qWeapon motion = g.AddComponent<qWeapon>();
		motion.cameraController = player.playerCamera;
		motion.playerController = player.playerController;
		motion.awakeWeaponPosition = new Vector3(0.3f, -0.8f, 0.5f);
		motion.bobRate = new Vector3(1f, 1f, 0f);
		motion.bobAmplitude = new Vector3(1f, 1f, 0f);
		g.AddComponent<qWeaponState>().states.Add(new qWeaponState.WeaponClass { name = "Reload", weaponPosition = new Vector3(0f, -0.3f, 0f), weaponRotation = new Vector3(30f, 0f, 0f), speedPosition = 5f, speedRotation = 5f });
		qWeaponShooter shooter = g.AddComponent<qWeaponShooter>();
		shooter.weapon = view;
		shooter.weaponSound = sounds;
		// The path matches a prefab Boot registered as "Weapon/" plus the view name.
		shooter.weaponPrefab = (GameObject)Resources.Load("Weapon/" + view);
		shooter.weaponParent = g.transform;
		shooter.playerController = player;
		shooter.handSkins = new[] { Atlas(Child(g, "Hands")) };
		shooter.fireForce = new Vector3(0f, 0f, -0.05f);
		shooter.fireTorque = new Vector3(-2f, 0f, 0f);
		// Only the Pistol view gets the Pistol animation; every other view gets MachineGun.
		return new WeaponSelect.WeaponClass { view = view, model = g, script = shooter, model2Prefab = shooter.weaponPrefab, model2Parent = hand, animState = view == WeaponData.WView.Pistol ? PlayerSkin.AnimState.Pistol : PlayerSkin.AnimState.MachineGun };
	}

	/// <summary>A weapon model built from the model data files, in the weapon's colours.</summary>
	static WeaponModelsSystem ModelSystem(GameObject g, WeaponData.WView view)
	{
		WeaponModelsSystem models = g.AddComponent<WeaponModelsSystem>();
		models.weapon = view;
		models.generator = true;
		models.colors = new[] { new Color(0.2f, 0.2f, 0.2f), new Color(0.6f, 0.4f, 0.2f), new Color(0.3f, 0.5f, 0.3f) };
		// There is one element per generator element of this view. Each is parented to the model's
		// object and starts with no models.
		models.elements = WeaponGenerator.GetWeaponGeneratorData(view).elements.Select(e => new WeaponModelsSystem.ElementClass { name = e.name, parent = g.transform, models = new GameObject[0] }).ToList();
		return models;
	}

	static MeshAtlas Atlas(GameObject g)
	{
		// MeshAtlas.UpdateMeshTextures reads the MeshRenderer, so it is added first.
		g.AddComponent<MeshRenderer>();
		MeshAtlas atlas = g.AddComponent<MeshAtlas>();
		// UpdateMeshTextures picks a sprite whose name equals mSpriteName; these two are named
		// Blue0 and Red0.
		atlas.sprites = new List<Texture2D> { new Texture2D(1, 1) { name = "Blue0" }, new Texture2D(1, 1) { name = "Red0" } };
		return atlas;
	}

	static void HitZone(GameObject body, PlayerController player, string name, Vector3 position, Vector3 size, PlayerDamageSystem.DamageList damage)
	{
		// Hit zones are solid boxes, not triggers.
		PlayerDamageSystem zone = Box(body, name, position, size, false).AddComponent<PlayerDamageSystem>();
		zone.controller = player;
		zone.damage = damage;
	}

	static GameObject Camera(string name, GameObject parent = null, Vector3 position = default(Vector3))
	{
		GameObject g = Child(parent, name, position);
		g.AddComponent<Camera>();
		return g;
	}

	static GameObject Box(GameObject parent, string name, Vector3 position, Vector3 size, bool trigger)
	{
		BoxCollider box = Child(parent, name, position).AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box.gameObject;
	}

	static GameObject Child(GameObject parent, string name, Vector3 position = default(Vector3))
	{
		GameObject g = new GameObject(name);
		// The parent is set before localPosition, so the position is relative to the parent. With
		// no parent, the position is in world space.
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = position;
		return g;
	}
}
