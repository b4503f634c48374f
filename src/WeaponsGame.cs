/*
 * Stores the player's saved weapons and the maximum ammo for each weapon view, reached through
 * static methods on one instance. Init creates that instance once and keeps it across scene loads.
 * Weapons fill 19 slots stored in ObscuredPrefs under "Weapon"+index as zipped WData, and their
 * pictures are saved under "WeaponPicture"+index. Maximum ammo is stored per WView under
 * "MaxAmmo"+view name and gets default values on first load. Slots 0 to 3 hold the weapons chosen
 * for play. Every static member reads instance, so Init must run first, and slot ids must fall
 * within the loaded list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WeaponsGame : MonoBehaviour
{				
	/// <summary>
	/// Set in Awake.
	/// </summary>
	private static WeaponsGame instance;
	
	public List<WeaponClass> weapons = new List<WeaponClass>();
	public List<AmmoClass> ammo = new List<AmmoClass>();

	#region Awake / OnLevelWasLoaded
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Each scene load refills every saved weapon's ammo to startAmmo.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		for(int i = 0, l = weapons.Count; i < l; i++)
		{
			if(weapons[i].hasWeapon)
			{
				weapons[i].weapon.ammo = weapons[i].weapon.startAmmo;
			}
		}
	}
	#endregion
	#region Init
	/// <summary>
	/// Only the first call does anything; later calls, even with true, leave the lists as they are.
	/// AddComponent runs Awake at once, so instance is already set when LoadAllWeapons uses it.
	/// </summary>
	public static void Init(bool loadAllWeapons)
	{
		if(instance == null)
		{
			GameObject g = new GameObject("WeaponsGame");
			g.AddComponent<WeaponsGame>();
			DontDestroyOnLoad(g);
			
			if(loadAllWeapons)
			{
				LoadAllWeapons();
				LoadAllMaxAmmo();
			}
		}
	}
	#endregion
	#region NewGameWeapon
	public static void NewGameWeapons()
	{
		// Fills slots 0, 1 and 2 with random weapons and their captured pictures, overwriting
		// whatever they held.
		for(int i = 0; i <= 2; i++)
		{
			WeaponData.WData data = WeaponGenerator.RandomWeaponGenerator();
			Texture2D view = mWeaponCamera.Capture(data);
			SaveWeapon(i, data, view);
		}
	}
	#endregion
	#region LoadAllWeapons
	public static void LoadAllWeapons()
	{
		// Runs for i = 0 to 18, giving 19 entries. Empty slots are still added, with hasWeapon
		// false, so each list index matches its "Weapon"+i key.
		for(int i = 0; i <= 18; i++)
		{
			WeaponClass w = new WeaponClass();
			
			if(ObscuredPrefs.HasKey("Weapon" + i))
			{
				w.weapon = WeaponData.ZipToWData(ObscuredPrefs.GetString("Weapon" + i));
				w.hasWeapon = true;
				w.name = w.weapon.name;
			}
			
			instance.weapons.Add(w);
		}
	}
	#endregion
	#region LoadAllMaxAmmo
	public static void LoadAllMaxAmmo()
	{
		// Adds one entry per enum value. The cast of i assumes the values run from 0 to Length -
		// 1.
		int l = Enum.GetValues(typeof(WeaponData.WView)).Length;
		
		for(int i = 0; i < l; i++)
		{
			AmmoClass a = new AmmoClass();
			a.weapon = (WeaponData.WView)i;
			
			// The key uses the enum name, for example "MaxAmmoPistol"; a missing key is seeded
			// before it is read.
			if(ObscuredPrefs.HasKey("MaxAmmo" + a.weapon) == false)
			{
				SetMaxAmmo((WeaponData.WView)i);
			}
			
			a.maxAmmo = ObscuredPrefs.GetInt("MaxAmmo" + a.weapon);
			instance.ammo.Add(a);
		}
	}
	
	static void SetMaxAmmo(WeaponData.WView view)
	{
		// Views not listed store 0.
		int val = 0;
		
		switch(view)
		{
			case WeaponData.WView.Pistol:
				val = 60;
				break;
			case WeaponData.WView.SubmachineGun:
				val = 120;
				break;
			case WeaponData.WView.AssaultRifle:
				val = 180;
				break;
		}
		
		ObscuredPrefs.SetInt("MaxAmmo" + view, val);
	}
	#endregion
	#region HasWeapon
	public static bool HasWeapon(int id)
	{
		return instance.weapons[id].hasWeapon;
	}
	#endregion
	#region GetWeaponTexture
	public static Texture2D GetWeaponTexture(int id)
	{
		return Load.LoadTexture2D("WeaponPicture" + id);
	}
	#endregion
	#region GetWeaponData/DataString
	public static WeaponData.WData GetWeaponData(int id)
	{
		return instance.weapons[id].weapon;
	}

	public static string GetWeaponDataString(int id)
	{
		return WeaponData.ToString(GetWeaponData(id));
	}
	#endregion
	#region SaveWeapon
	/// <summary>
	/// Writes the prefs and the picture, then updates the entry in memory; id must already exist in
	/// the list.
	/// </summary>
	public static void SaveWeapon(int id, WeaponData.WData data, Texture2D picture)
	{
		ObscuredPrefs.SetString("Weapon" + id, WeaponData.ToZip(data));
		Save.SaveTexture2D("WeaponPicture" + id, picture);

		instance.weapons[id].weapon = data;
		instance.weapons[id].hasWeapon = true;
		instance.weapons[id].name = instance.weapons[id].weapon.name;
	}
	#endregion
	#region DeleteWeapon
	public static void DeleteWeapon(int id)
	{
		ObscuredPrefs.DeleteKey("Weapon" + id);
		PlayerPrefs.DeleteKey("WeaponPicture" + id);
		
		// Replaces the entry with an empty record, which frees the slot for GetSlot.
		instance.weapons[id] = new WeaponClass();
	}
	#endregion	
	#region Has-Get Slot
	public static bool HasSlot()
	{
		for(int i = 0, c = instance.weapons.Count; i < c; i++)
		{
			if(instance.weapons[i].hasWeapon == false)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the first slot without a weapon, or -1 when all are filled.
	/// </summary>
	public static int GetSlot()
	{
		for(int i = 0, c = instance.weapons.Count; i < c; i++)
		{
			if(instance.weapons[i].hasWeapon == false)
			{
				return i;
			}
		}
		
		return -1;
	}
	#endregion
	#region HasDeleteWeapon
	/// <summary>
	/// True only when at least two weapons are saved, so this check never allows removing the last
	/// one.
	/// </summary>
	public static bool HasDeleteWeapon()
	{
		int e = 0;
		
		for(int i = 0, c = instance.weapons.Count; i < c; i++)
		{
			if(instance.weapons[i].hasWeapon)
			{
				e++;
			}
		}
		
		if(e > 1)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	#region HasSelectWeapon
	/// <summary>
	/// Looks only at slots 0 to 3, so the list must hold at least four entries.
	/// </summary>
	public static bool HasSelectWeapon()
	{
		for(int i = 0; i < 4; i++)
		{
			if(instance.weapons[i].hasWeapon)
			{
				return true;
			}
		}
		
		return false;
	}
	#endregion
	#region Get-Select-All-Weapons
	/// <summary>
	/// Collects the saved weapons from slots 0 to 3 in slot order, skipping empty slots.
	/// </summary>
	public static List<WeaponData.WData> GetSelectWeapons()
	{
		List<WeaponData.WData> w = new List<WeaponData.WData>();
		
		for(int i = 0; i < 4; i++)
		{
			if(instance.weapons[i].hasWeapon)
			{
				w.Add(instance.weapons[i].weapon);
			}
		}
		
		return w;
	}
	
	public static List<WeaponData.WData> GetAllWeapons()
	{
		List<WeaponData.WData> w = new List<WeaponData.WData>();
		
		for(int i = 0, a = instance.weapons.Count; i < a; i++)
		{
			if(instance.weapons[i].hasWeapon)
			{
				w.Add(instance.weapons[i].weapon);
			}
		}
		
		return w;
	}
	#endregion
	#region GetMaxAmmo
	/// <summary>
	/// Linear search by view; logs an error and returns 0 when LoadAllMaxAmmo has not added that
	/// view.
	/// </summary>
	public static int GetMaxAmmo(WeaponData.WView weapon)
	{
		for(int i = 0; i < instance.ammo.Count; i++)
		{
			if(instance.ammo[i].weapon == weapon)
			{
				return instance.ammo[i].maxAmmo;
			}
		}
		
		Debug.LogError("Не нашел массив с патронами");
		return 0;
	}
	#endregion
	#region Class / Struct
	[Serializable()]
	public class AmmoClass
	{
		public WeaponData.WView weapon;
		public ObscuredInt maxAmmo;
	}
	
	[Serializable()]
	public class WeaponClass
	{
		public string name;
		public bool hasWeapon;
		public WeaponData.WData weapon;
	}
	#endregion
}
