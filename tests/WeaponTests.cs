/*
 * Checks shooting, reloading, weapon sounds, the weapon generator, the JSON and zip forms of
 * weapon data, model building, and weapon switching with its copies on other players. Most tests
 * start from Spawn and reach the player's gun through Gun; PhotonServer.sent shows what was sent
 * to other players.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : Play
{
	/// <summary>
	/// The gun is the script of the one weapon whose model is active.
	/// </summary>
	qWeaponShooter Gun(PlayerController p) { return p.playerWeapons.weapons.Find(w => w.model.activeSelf).script; }

	/// <summary>A spawned blue player's gun, with a remote player of the team six steps ahead and its hit zones tagged.</summary>
	qWeaponShooter FacingRemote(PlayerController.TeamList team)
	{
		PlayerController p = Spawn();
		// The remote player stands 6 units straight ahead, and one second passes before the gun is
		// returned.
		Scenes.Remote("Remote", team, p.playerTransform.position + Vector3.forward * 6f);
		Engine.Run(1f);
		return Gun(p);
	}

	[Fact]
	public void Job07_Shooting_AShotCostsAmmoSpreadsAndHitsAnEnemyAhead()
	{
		qWeaponShooter gun = FacingRemote(PlayerController.TeamList.RedTeam);
		int ammo = gun.data.ammo;
		Engine.Press(KeyCode.Mouse0);
		// Holding fire for 0.06 seconds gives exactly one shot.
		Engine.Run(0.06f);
		Engine.Release(KeyCode.Mouse0);
		Engine.Frame();
		Assert.Equal(ammo - 1, (int)gun.data.ammo);
		Assert.Contains(PhotonServer.sent, s => s.method == "PhotonDamage" && s.target == "Remote");
		// The shown maximum is 60, and the screen reads X 0.0 right after the shot and + 0.000 two
		// seconds later.
		Assert.True(Shows("Ammo " + (ammo - 1) + " / 60") && Shows("X 0.0"));
		Engine.Run(2f);
		Assert.True(Shows("+ 0.000"));
	}

	[Fact]
	public void Job07_Shooting_KeepsToTheFireRateAndSparesTeammates()
	{
		qWeaponShooter gun = FacingRemote(PlayerController.TeamList.BlueTeam);
		gun.data.ammo = 1000;
		gun.data.rate = 0.2f;
		Engine.Press(KeyCode.Mouse0);
		// At one shot per 0.2 seconds, holding fire for 1 second fires 5 shots; 4 is allowed for
		// frame timing.
		Engine.Run(1f);
		Engine.Release(KeyCode.Mouse0);
		Assert.InRange(1000 - gun.data.ammo, 4, 5);
		// The remote player is a teammate, so no damage call is sent.
		Assert.DoesNotContain(PhotonServer.sent, s => s.method == "PhotonDamage");
	}

	[Fact]
	public void Job07_Shooting_ReloadsFromTheReserveAndOnlyClicksWhenBothAreEmpty()
	{
		PlayerController p = Spawn();
		qWeaponShooter gun = Gun(p);
		gun.data.ammo = 0;
		gun.maxAmmo = 5;
		Engine.Press(KeyCode.R);
		Engine.Run(0.1f);
		Engine.Release(KeyCode.R);
		Assert.True(Shows("%"));
		AudioSource source = p.GetComponent<WeaponSounds>().source;
		Assert.Equal("Reload", source.played.Last().name);
		Engine.Run(gun.data.reload + 0.3f);
		// Reload fills the magazine from the reserve: 0 plus 5 gives 5 with none left.
		Assert.Equal((5, 0), ((int)gun.data.ammo, (int)gun.maxAmmo));
		Assert.True(Shows("Ammo 5 / 0"));
		gun.data.ammo = 0;
		Engine.Press(KeyCode.Mouse0);
		Engine.Run(0.5f);
		Engine.Release(KeyCode.Mouse0);
		// With magazine and reserve both empty, firing starts no reload and only plays the empty
		// clip.
		Assert.False(Shows("%"));
		Assert.Equal(0, (int)gun.data.ammo);
		Assert.Equal("EmptyAmmo", source.played.Last().name);
	}

	[Fact]
	public void Job08_WeaponSounds_TakeTheFireClipOfTheTypeAndRespectTheSoundSetting()
	{
		PlayerController p = Spawn();
		WeaponSounds sounds = p.GetComponent<WeaponSounds>();
		sounds.SetWeaponSounds(WeaponData.WView.AssaultRifle, 1);
		// Assault rifle with sound 1 selects the clip Rifle1, and the choice is sent to every
		// player.
		Assert.Equal("Rifle1", sounds.selectSounds.fire.name);
		Assert.Contains(PhotonServer.sent, s => s.method == "PhotonSetWeaponSounds" && s.target == "All");
		sounds.Play(1.2f, WeaponSounds.SelectSoundList.Fire);
		Assert.Equal(("Rifle1", 1.2f), (sounds.source.played.Last().name, sounds.source.pitch));
		PlayerPrefsSystem.SetSound(false);
		int played = sounds.source.played.Count;
		sounds.Play(1f, WeaponSounds.SelectSoundList.Fire);
		Assert.Equal(played, sounds.source.played.Count);
	}

	[Fact]
	public void Job09_Generator_MakesWeaponsWithinTheDataRanges()
	{
		// A locale with a decimal comma still reads the dotted numbers of the data files.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// The culture is changed only around Boot, where the data files are read, and restored in
		// finally.
		CultureInfo.CurrentCulture = comma;
		try { Boot(); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(new Vector2(0.25f, 0.45f), (Vector2)WeaponGenerator.GetWeaponGeneratorData(WeaponData.WView.Pistol).rate);
		for (int i = 0; i < 30; i++)
		{
			WeaponData.WData w = WeaponGenerator.RandomWeaponGenerator();
			WeaponData.WDataGenerator g = WeaponGenerator.GetWeaponGeneratorData(w.weapon);
			Assert.InRange((int)w.damage, (int)g.damage.x, (int)g.damage.y);
			Assert.InRange((float)w.rate, g.rate.x, g.rate.y);
			Assert.InRange(w.sound, 1, (int)g.sounds - 1);
			Assert.InRange(w.name.Length, (int)g.nameLength.x, (int)g.nameLength.y);
			Assert.True(char.IsUpper(w.name[0]));
			Assert.Equal((int)w.ammo, (int)w.startAmmo);
			// The first element of each weapon takes the name the generator lists first.
			Assert.Equal(g.elements[0].name, w.elements[0].name);
			Assert.All(w.elements, e => Assert.InRange(e.color, 0, (int)g.colors - 1));
		}
	}

	[Fact]
	public void Job10_WeaponData_JsonAndZipFormsGiveTheWeaponBack()
	{
		Boot();
		WeaponData.WData w = WeaponGenerator.Generator(WeaponData.WView.Pistol);
		// Each weapon is read back from both its JSON and its zip form.
		foreach (WeaponData.WData back in new[] { WeaponData.ToWData(WeaponData.ToString(w)), WeaponData.ZipToWData(WeaponData.ToZip(w)) })
		{
			Assert.Equal((w.name, w.weapon, (int)w.damage, (int)w.accuracy, (int)w.ammo, (int)w.ammo, w.sound), (back.name, back.weapon, (int)back.damage, (int)back.accuracy, (int)back.ammo, (int)back.startAmmo, back.sound));
			// Rate is compared to two decimals, since the zip form writes two.
			Assert.Equal((float)w.rate, back.rate, 2);
			Assert.Equal(w.elements.Select(e => (e.name, e.model, e.color)), back.elements.Select(e => (e.name, e.model, e.color)));
		}
		const string zip = "Bako;0;25;60;10;0.30;1.50;12;2&0;1;2:1;0;2";
		// A zip string read and written again comes back unchanged.
		Assert.Equal(zip, WeaponData.ToZip(WeaponData.ZipToWData(zip)));
		w.elements[0].name = "Laser";
		// An element name the zip form does not know is written as -1.
		Assert.Contains("&-1;", WeaponData.ToZip(w));
		w.elements.Clear();
		Assert.Empty(WeaponData.ZipToWData(WeaponData.ToZip(w)).elements);
	}

	[Fact]
	public void Job11_Models_GeneratorBuildsTintedPartsFromTheModelData()
	{
		Boot();
		WeaponModelsSystem models = ((GameObject)Object.Instantiate(Resources.Load("Weapon/Pistol"))).GetComponent<WeaponModelsSystem>();
		models.SetWeapon(new List<WeaponData.WDataElement> { new WeaponData.WDataElement { name = "Body", model = 1, color = 2 }, new WeaponData.WDataElement { name = "Barrel" } });
		Assert.Equal(2, models.transform.childCount);
		pb_Object body = models.transform.GetChild(0).GetComponent<pb_Object>();
		// Model 1 of the body has its second vertex at (1.5, 0, 0), and all its vertices take
		// colour 2 of the model's list.
		Assert.Equal(new Vector3(1.5f, 0f, 0f), body.vertices[1]);
		Assert.All(body.mesh.colors, c => Assert.Equal(models.colors[2], c));
		Assert.Equal("WeaponSkin", body.faces[0].material.name);
		models.SetWeapon(new List<WeaponData.WDataElement>());
		// An empty list turns the old parts off at once; they are destroyed, and gone from the
		// children, only after the frame.
		Assert.False(body.gameObject.activeSelf);
		Engine.Frame();
		Assert.Equal(0, models.transform.childCount);
	}

	[Fact]
	public void Job11_Models_InspectorModelsAreShownAndTinted()
	{
		Boot();
		WeaponModelsSystem models = Make<WeaponModelsSystem>();
		pb_Object part = pb_Object.CreateInstanceWithPoints(new[] { Vector3.zero, new Vector3(1f, 0f, 0f), Vector3.up, Vector3.one });
		part.gameObject.SetActive(false);
		models.colors = new[] { new Color(1f, 0f, 0f) };
		models.elements.Add(new WeaponModelsSystem.ElementClass { name = "Body", models = new[] { part.gameObject } });
		// An element named in the inspector list is shown from its given objects; its colour index
		// is left at 0, the only colour here.
		models.SetWeapon(new List<WeaponData.WDataElement> { new WeaponData.WDataElement { name = "Body" } });
		Assert.True(part.gameObject.activeSelf);
		Assert.All(part.mesh.colors, c => Assert.Equal(new Color(1f, 0f, 0f), c));
	}

	[Fact]
	public void Job13_WeaponSelect_SwitchesSlotsAndShowsTheWeaponToOthers()
	{
		PlayerController p = Spawn();
		WeaponSelect select = p.playerWeapons;
		Engine.Press(KeyCode.E);
		Engine.Run(0.1f);
		Engine.Release(KeyCode.E);
		// E selects slot 2, whose weapon is weaponSlots[1]; only that model stays visible, and the
		// choice is sent to others.
		Assert.Equal(2, select.selectSlot);
		WeaponData.WView view = select.weaponSlots[1].weapon;
		Assert.True(select.weapons.Find(w => w.view == view).model.activeSelf);
		Assert.Equal(1, select.weapons.Count(w => w.model.activeSelf));
		Assert.Contains(PhotonServer.sent, s => s.method == "PhotonSelectWeapon" && (int)s.args[0] == 2);
		select.SelectLastSlot();
		select.SelectLastSlot();
		Assert.Equal(3, select.selectSlot);

		PlayerController other = Scenes.Remote("Other", PlayerController.TeamList.RedTeam, new Vector3(5f, 1f, 5f));
		// A newly seen player is asked to send its weapons.
		Assert.Contains(PhotonServer.sent, s => s.method == "PhotonGetLoadWeapon" && s.target == "Other");
		foreach (WeaponData.WData w in select.weaponSlots) PhotonServer.Rpc(other.photonView.owner, other.photonView, "PhotonLoadWeapons", WeaponData.ToZip(w));
		PhotonServer.Rpc(other.photonView.owner, other.photonView, "PhotonSelectWeapon", 2);
		WeaponSelect.WeaponClass shown = other.playerWeapons.weapons.Find(w => w.view == view);
		// After its weapons and selection arrive, the remote player shows the second model in its
		// right hand and takes that weapon's animation state.
		Assert.True(shown.model2.activeSelf);
		Assert.Equal(other.playerSkin.rightHand, shown.model2.transform.parent);
		Assert.Equal(shown.animState, other.playerSkin.state);
	}
}
