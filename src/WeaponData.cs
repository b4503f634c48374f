/*
 * Defines the weapon records. WData describes one weapon and its attachment elements.
 * WDataGenerator and WDataGeneratorElement hold the per-type ranges and odds that WeaponGenerator
 * loads. WModelsData holds vertex sets. WData converts to and from JSON and to and from a compact
 * "zip" text. The zip form stores each element as its index in the type's generator element list,
 * so encoding and decoding both depend on WeaponGenerator.GetWeaponGeneratorData returning the
 * same list.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class WeaponData : MonoBehaviour
{
	public enum WView
	{
		Pistol = 0,
		SubmachineGun = 1,
		AssaultRifle = 2,
	}

	[System.Serializable]
	public class WData
	{
		public string name;
		public WeaponData.WView weapon;
		public ObscuredInt damage;
		public ObscuredInt accuracy;
		public ObscuredInt recoil;
		public ObscuredFloat rate;
		public ObscuredFloat reload;
		public ObscuredInt ammo;
		/// <summary>
		/// Neither text format writes startAmmo. Both readers here, and WeaponGenerator.Generator,
		/// copy it from ammo.
		/// </summary>
		[HideInInspector] public ObscuredInt startAmmo;
		public int sound;
		public List<WeaponData.WDataElement> elements = new List<WeaponData.WDataElement>();
	}

	[System.Serializable]
	public class WDataGenerator
	{
		/// <summary>
		/// Each range keeps the minimum in x and the maximum in y.
		/// </summary>
		public ObscuredVector2 damage;
		public ObscuredVector2 accuracy;
		public ObscuredVector2 recoil;
		public ObscuredVector2 rate;
		public ObscuredVector2 reload;
		public ObscuredVector2 ammo;
		public ObscuredInt colors;
		public ObscuredInt sounds;
		public ObscuredVector2 nameLength;
		public List<WeaponData.WDataGeneratorElement> elements = new List<WeaponData.WDataGeneratorElement>();
	}

	[System.Serializable]
	public class WDataElement
	{
		public string name;
		public int model;
		public int color;
	}

	[System.Serializable]
	public class WDataGeneratorElement
	{
		public string name;
		/// <summary>
		/// WeaponGenerator compares rate and rateColor with Random.value * 100, so they act as
		/// percent chances.
		/// </summary>
		public int models;
		public int rate;
		public int rateColor;
	}

	[System.Serializable]
	public class WModelsData
	{
		public string name;
		/// <summary>
		/// Each VerticesClass is one model variant, and WDataElement.model indexes into this list.
		/// </summary>
		public List<VerticesClass> verticesArray = new List<VerticesClass>();

		[System.Serializable]
		public class VerticesClass
		{
			public Vector3[] vertices;
		}
	}
	#region String
	public static string ToString(WeaponData.WData p)
	{
		return ToJson(p).ToString();
	}
	#endregion

	#region Json
	public static JSONObject ToJson(WeaponData.WData p)
	{
		JSONObject o = new JSONObject();
		
		o.Add("Name", p.name);
		o.Add("Weapon", (int)p.weapon);
		// The obscured values are cast so that plain numbers go into the JSON.
		o.Add("Damage", (int)p.damage);
		o.Add("Accuracy", (int)p.accuracy);
		o.Add("Recoil", (int)p.recoil);
		o.Add("Rate", (float)p.rate);
		o.Add("Reload", (float)p.reload);
		o.Add("Ammo", (int)p.ammo);
		o.Add("Sound", p.sound);
		
		JSONArray a = new JSONArray();

		for (int i = 0; i < p.elements.Count; i++)
		{
			JSONObject j = new JSONObject();
			j.Add("Name", p.elements[i].name);
			j.Add("Model", p.elements[i].model);
			j.Add("Color", p.elements[i].color);
			a.Add(j);
		}

		o.Add("Elements", a);

		return o;
	}
	
	public static WeaponData.WData ToWData(string text)
	{
		JSONObject o = JSONObject.Parse(text);
		
		WeaponData.WData w = new WeaponData.WData();
		
		w.name = o.GetString("Name");
		// GetNumber gives a double, and the int cast drops any fraction.
		w.weapon = (WeaponData.WView)(int)o.GetNumber("Weapon");
		w.damage = (int)o.GetNumber("Damage");
		w.accuracy = (int)o.GetNumber("Accuracy");
		w.recoil = (int)o.GetNumber("Recoil");
		w.rate = (float)o.GetNumber("Rate");
		w.reload = (float)o.GetNumber("Reload");
		w.ammo = (int)o.GetNumber("Ammo");
		w.startAmmo = w.ammo;
		w.sound = (int)o.GetNumber("Sound");
		
		JSONArray a = o.GetArray("Elements");
		List<WeaponData.WDataElement> e = new List<WeaponData.WDataElement>();

		for (int i = 0; i < a.Length; i++)
		{
			WeaponData.WDataElement ew = new WeaponData.WDataElement();
			JSONObject x = a[i].Obj;
			ew.name = x.GetString("Name");
			ew.model = (int)x.GetNumber("Model");
			ew.color = (int)x.GetNumber("Color");
			e.Add(ew);
		}

		w.elements = e;

		return w;
	}
	#endregion

	#region Zip
	public static string ToZip(WeaponData.WData p)
	{
		string s = string.Empty;
		// Header layout is name;weapon;damage;accuracy;recoil;rate;reload;ammo;sound followed by
		// '&'. Rate and reload keep two decimals, so 0.256 is written as 0.26 and does not read
		// back exactly.
		s += p.name + ";" + ((int)p.weapon).ToString() + ";" + ((int)p.damage).ToString() + ";" + ((int)p.accuracy).ToString() + ";" + ((int)p.recoil).ToString() + ";" + p.rate.ToString("f2") + ";" + p.reload.ToString("f2") + ";" + ((int)p.ammo).ToString() + ";" + p.sound + "&";

        WeaponData.WDataGenerator g = WeaponGenerator.GetWeaponGeneratorData(p.weapon);

        for (int i = 0; i < p.elements.Count; i++)
		{
            // When no generator element has this name, -1 is written. When several share it, the
            // last match wins.
            int id = -1;
			for (int j = 0; j < g.elements.Count; j++)
			{
				if (p.elements[i].name == g.elements[j].name)
                {
					id = j;
                }
            }

			s += id + ";" + p.elements[i].model + ";" + p.elements[i].color;
			// Colons go only between elements, so there is no trailing separator, and a weapon
			// with no elements ends right after '&'.
			if (p.elements.Count > i + 1)
			{
				s += ":";
			}
		}
		return s;
	}
	
	public static WeaponData.WData ZipToWData(string zip)
	{
		WeaponData.WData w = new WeaponData.WData();
		
		string[] main = zip.Split('&');
		
		string[] info = main[0].Split(';');
		w.name = info[0];
		w.weapon = (WeaponData.WView)int.Parse(info[1]);
		w.damage = int.Parse(info[2]);
		w.accuracy = int.Parse(info[3]);
		w.recoil = int.Parse(info[4]);
		w.rate = float.Parse(info[5]);
		w.reload = float.Parse(info[6]);
		w.ammo = int.Parse(info[7]);
		w.startAmmo = w.ammo;
		w.sound = int.Parse(info[8]);
		
		// RemoveEmptyEntries makes an empty part after '&' give zero elements rather than one
		// empty entry.
		string[] elements = main[1].Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < elements.Length; i++)
		{
			WeaponData.WDataElement e = new WeaponData.WDataElement();
			
			string[] element = elements[i].Split(';');
            // The stored index is turned back into a name through the same generator element list
            // that was used when encoding.
            e.name = WeaponGenerator.GetWeaponGeneratorData(w.weapon).elements[int.Parse(element[0])].name;
            e.model = int.Parse(element[1]);
			e.color = int.Parse(element[2]);

			w.elements.Add(e);
		}
		
		return w;
	}
	#endregion
}
