/*
 * Builds random weapons from per-type generator data, and loads and caches that data and the
 * vertex models from Resources. RandomWeaponGenerator picks a type. Generator draws each stat from
 * that type's ranges, takes a name from NameGenerator and takes the attachments from
 * ElementsGenerator. GetWeaponGeneratorData and GetWeaponModelsData return static per-type caches
 * and load JSON text assets on the first request. LoadWeaponGeneratorData also sets the
 * name-length range for each type, which the JSON does not supply. The caches are static, so every
 * caller shares them, including WeaponData's zip encoding.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using Boomlagoon.JSON;

public class WeaponGenerator : MonoBehaviour
{
    private static WeaponData.WDataGenerator PistolData;
    private static WeaponData.WDataGenerator SubmachineGunData;
    private static WeaponData.WDataGenerator AssaultRifleData;

	private static List<WeaponData.WModelsData> PistolModelsData = new List<WeaponData.WModelsData>();
	private static List<WeaponData.WModelsData> SubmachineGunModelsData = new List<WeaponData.WModelsData>();
	private static List<WeaponData.WModelsData> AssaultRifleModelsData = new List<WeaponData.WModelsData>();

	private static Material weaponSkin;

	#region Generator
	public static WeaponData.WData RandomWeaponGenerator()
	{
		// The int overload excludes the maximum, so with three enum values r is 0, 1 or 2. This
		// matches WView because its values run 0..2 with no gaps.
		int r = Random.Range(0, System.Enum.GetValues(typeof(WeaponData.WView)).Length);
		return Generator((WeaponData.WView)r);
	}
	
	public static WeaponData.WData Generator(WeaponData.WView weapon)
	{
		WeaponData.WDataGenerator dataGenerator = GetWeaponGeneratorData(weapon);
		
		WeaponData.WData w = new WeaponData.WData();

		// Range with ints excludes the max, so a 4..5 length gives 4 or 5 letters.
		w.name = NameGenerator(Random.Range((int)dataGenerator.nameLength.x, (int)dataGenerator.nameLength.y + 1));
		w.weapon = weapon;
		// The float overload includes both ends and the cast then truncates. For example, a damage
		// range of (10, 20) gives 10 to 19, and 20 only on an exact maximum draw.
		w.damage = (int)Random.Range(dataGenerator.damage.x, dataGenerator.damage.y);
		w.accuracy = (int)Random.Range(dataGenerator.accuracy.x, dataGenerator.accuracy.y);
		w.recoil = (int)Random.Range(dataGenerator.recoil.x, dataGenerator.recoil.y);
		w.rate = Random.Range(dataGenerator.rate.x, dataGenerator.rate.y);
		w.reload = Random.Range(dataGenerator.reload.x, dataGenerator.reload.y);
		w.ammo = (int)Random.Range(dataGenerator.ammo.x, dataGenerator.ammo.y);
		w.startAmmo = w.ammo;
		// The int overload excludes the maximum, so with sounds = 4 the result is 1, 2 or 3, and
		// index 0 is never chosen.
		w.sound = Random.Range(1, (int)dataGenerator.sounds);
		w.elements = ElementsGenerator(dataGenerator);
        
		return w;
	}
	
	private static List<WeaponData.WDataElement> ElementsGenerator(WeaponData.WDataGenerator dataGenerator)
	{
		int colors = dataGenerator.colors;
		int colorZero = 0;

        List<WeaponData.WDataElement> elements = new List<WeaponData.WDataElement>();

        for (int i = 0; i < dataGenerator.elements.Count; i++)
		{
			// rate acts as a percent chance. With 30 the element is kept about 30% of the time,
			// and with 100 it is always kept, because Random.value never exceeds 1.
			if (dataGenerator.elements[i].rate >= Random.value * 100)
			{
				WeaponData.WDataElement e = new WeaponData.WDataElement();
				e.name = dataGenerator.elements[i].name;
				// The model index runs from 0 to models - 1. Colour indices likewise run from 0 to
				// colors - 1.
				e.model = Random.Range(0, dataGenerator.elements[i].models);
				
				// The first element's colour is shared by later elements that do not pick their own.
				// If it is skipped, the shared colour stays 0.
				if (i == 0)
				{
					e.color = Random.Range(0, colors);
					colorZero = e.color;
				}
				else if (dataGenerator.elements[i].rateColor >= Random.value * 100)
				{
					e.color = Random.Range(0, colors);
				}
				else
				{
					e.color = colorZero;
				}

				elements.Add(e);
			}
		}
		
		return elements;
    }

    /// <summary>
    /// The first letter is upper case. After a vowel, a consonant follows with 80 percent chance,
    /// and the reverse; the result has the given length when it is at least 1.
    /// </summary>
    public static string NameGenerator(int length)
    {
        string a = string.Empty;
        string[] V = new string[6] { "a", "e", "i", "o", "u", "y" };
        string[] C = new string[20] { "b", "c", "d", "f", "g", "h", "j", "k", "l", "m", "n", "p", "q", "r", "s", "t", "v", "w", "x", "z" };
		
        bool lastVowel = false;

        // The first letter is a consonant or a vowel with even odds.
        if (Random.value > 0.5F)
        {
            a = C[Random.Range(0, C.Length)];
        }
        else
        {
            a = V[Random.Range(0, V.Length)];
			lastVowel = true;
        }

        a = a.ToUpper();

        // The loop adds length - 1 letters, so length 4 gives the first letter plus 3 more. A
        // length of 0 or less still yields one letter.
        for (int i = 0; i < length - 1; i++)
        {
            if (lastVowel)
            {
                // There is a 20% chance of repeating the same kind of letter, so two vowels or two
                // consonants can sit side by side.
                if (Random.value < 0.2f)
                {
                    a = a + V[Random.Range(0, V.Length)];
                }
                else
                {
                    a = a + C[Random.Range(0, C.Length)];
                    lastVowel = false;
                }
            }
            else
            {
                if (Random.value < 0.2F)
                {
                    a = a + C[Random.Range(0, C.Length)];
                }
                else
                {
                    a = a + V[Random.Range(0, V.Length)];
                    lastVowel = true;
                }
            }
        }

        return a;
    }
    #endregion

	#region Generate Data
	public static WeaponData.WDataGenerator GetWeaponGeneratorData(WeaponData.WView weapon)
	{
        switch (weapon)
		{
		case WeaponData.WView.Pistol:
			// A null field means the data is not loaded yet. LoadWeaponGeneratorData fills the
			// field.
			if (PistolData != null)
				return PistolData;
			break;
		case WeaponData.WView.SubmachineGun:
			if (SubmachineGunData != null)
				return SubmachineGunData;
			break;
		case WeaponData.WView.AssaultRifle:
			if (AssaultRifleData != null)
				return AssaultRifleData;
			break;
		}
		// Any value outside the three cases also falls through to a load from the file named by
		// the enum text.
		return LoadWeaponGeneratorData(weapon);
	}
	
	private static WeaponData.WDataGenerator LoadWeaponGeneratorData(WeaponData.WView weapon)
	{
		// Reads a TextAsset such as "Weapon/WeaponData/Pistol". The JSON keys used below must be
		// present.
		TextAsset t = Resources.Load("Weapon/WeaponData/" + weapon.ToString()) as TextAsset;
		JSONObject o = JSONObject.Parse(t.text);
		
		WeaponData.WDataGenerator w = new WeaponData.WDataGenerator();
		// Ranges are stored as bracketed text pairs and parsed by StringToVector2. Colors and
		// Sounds are plain numbers.
		w.damage = StringToVector2(o.GetString("Damage"));
		w.accuracy = StringToVector2(o.GetString("Accuracy"));
		w.recoil = StringToVector2(o.GetString("Recoil"));
		w.rate = StringToVector2(o.GetString("Rate"));
		w.reload = StringToVector2(o.GetString("Reload"));
		w.ammo = StringToVector2(o.GetString("Ammo"));
        w.colors = (int)o.GetNumber("Colors");
        w.sounds = (int)o.GetNumber("Sounds");

        JSONArray a = o.GetArray("Elements");

		for (int i = 0; i < a.Length; i++)
		{
            WeaponData.WDataGeneratorElement e = new WeaponData.WDataGeneratorElement();
			JSONObject x = a[i].Obj;
			e.name = x.GetString("Name");
			e.models = (int)x.GetNumber("Models");
			e.rate = (int)x.GetNumber("Rate");
			e.rateColor = (int)x.GetNumber("RateColor");
			w.elements.Add(e);
		}
		
		switch (weapon)
		{
		case WeaponData.WView.Pistol:
			w.nameLength = new Vector2(4,5);
			PistolData = w;
			break;
		case WeaponData.WView.SubmachineGun:
			// With the +1 that Generator adds, submachine gun names have 4 to 6 letters and
			// assault rifle names have 5 or 6.
			w.nameLength = new Vector2(4,6);
			SubmachineGunData = w;
			break;
		case WeaponData.WView.AssaultRifle:
			w.nameLength = new Vector2(5,6);
			AssaultRifleData = w;
			break;
		}
		
		return w;
	}
	#endregion

	#region Generate Models Data
	public static List<WeaponData.WModelsData> GetWeaponModelsData(WeaponData.WView weapon)
	{
        switch (weapon)
		{
		case WeaponData.WView.Pistol:
			// An empty list counts as not loaded, so a file with zero models would be read again
			// on every call.
			if (PistolModelsData.Count > 0)
				return PistolModelsData;
			break;
		case WeaponData.WView.SubmachineGun:
			if (SubmachineGunModelsData.Count > 0)
				return SubmachineGunModelsData;
			break;
		case WeaponData.WView.AssaultRifle:
			if (AssaultRifleModelsData.Count > 0)
				return AssaultRifleModelsData;
			break;
		}

        return LoadWeaponModelsData(weapon);
	}
	
	private static List<WeaponData.WModelsData> LoadWeaponModelsData(WeaponData.WView weapon)
	{
		TextAsset t = Resources.Load("Weapon/WeaponModels/" + weapon.ToString()) as TextAsset;
		JSONArray a = JSONArray.Parse(t.text);
		List<WeaponData.WModelsData> m = new List<WeaponData.WModelsData>();
		
		for (int i = 0; i < a.Length; i++)
		{
			WeaponData.WModelsData wd = new WeaponData.WModelsData();
			JSONObject o = a[i].Obj;
			// Each model entry has a name under "N", a variant count under "C", and keys "0" to
			// "C-1" that each hold a vertex string.
			wd.name = o.GetString("N");
			
			for (int j = 0; j < (int)o.GetNumber("C"); j++)
			{
				WeaponData.WModelsData.VerticesClass vc = new WeaponData.WModelsData.VerticesClass();
				// The shorthand letters are expanded before the numbers are parsed.
				vc.vertices = StringToVector3List(ReplaceText(o.GetString(j.ToString())));
				wd.verticesArray.Add(vc);
			}
			
			m.Add(wd);
		}
		
		switch (weapon)
		{
		case WeaponData.WView.Pistol:
			PistolModelsData = m;
			break;
		case WeaponData.WView.SubmachineGun:
			SubmachineGunModelsData = m;
			break;
		case WeaponData.WView.AssaultRifle:
			AssaultRifleModelsData = m;
			break;
		}
		return m;
	}
	#endregion

	#region Weapon Skin
	public static Material GetWeaponSkin()
	{
		// The material is loaded once and then cached. Unity's null check also treats a destroyed
		// material as missing, so it is loaded again.
		if (weaponSkin == null)
		{
			weaponSkin = Resources.Load("Weapon/WeaponSkin") as Material;
		}
		
		return weaponSkin;
	}
	#endregion

	#region String To
	private static Vector2 StringToVector2(string w)
	{
		// Drops the first and last characters (the brackets), then splits on the comma using
		// invariant culture, so "(1.5,3)" gives (1.5, 3).
		string[] s = w.Substring(1, w.Length - 2).Split(','); 
		float x = float.Parse(s[0], CultureInfo.InvariantCulture);
		float y = float.Parse(s[1], CultureInfo.InvariantCulture);
		return new Vector2(x, y);
	}
	
	private static Vector3[] StringToVector3List(string w)
	{
		// Each vertex is written as x&y&z and must end with '#'. The piece after the last '#' is
		// skipped, so "0&1&0.5#1&0&0#" gives two vertices.
		string[] q = w.Split('#');
		Vector3[] v = new Vector3[q.Length - 1];
		for (int i = 0; i < q.Length - 1; i++)
		{
			string[] s = q[i].Split('&');
			v[i] = new Vector3(float.Parse(s[0], CultureInfo.InvariantCulture), float.Parse(s[1], CultureInfo.InvariantCulture), float.Parse(s[2], CultureInfo.InvariantCulture));
		}
		return v;
	}

	private static string ReplaceText(string text)
	{
		// For example, "q&1&w#" becomes "0.5&1&1.5#".
		text = text.Replace("q", "0.5");
		text = text.Replace("w", "1.5");
		text = text.Replace("e", "2.5");
		return text;
	}
	#endregion
}
