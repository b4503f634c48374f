/*
 * Other scripts push match values through the setters, and OnGUI redraws them on each GUI call as
 * a column of labels. Timed texts keep their expiry time, Time.time plus a duration, as the pair's
 * key and draw only while that key is later than Time.time: a status set at 10 s with statusTime 5
 * shows until 15 s.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The match HUD, drawn with GUI: team score, health, ammo, weapon, and HUD texts and status lines
/// that show for a few seconds.
/// </summary>
public class UIMenu : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is null before then and points at the last UIMenu to wake.
	/// </summary>
	public static UIMenu instance;

	public float hudTextTime = 3f;
	public float statusTime = 5f;

	private bool activeDisplay = true;
	private bool activeScore;
	private bool activeHeightAndAmmo;
	private int blueScore, redScore, maxScore, height, ammo, maxAmmo;
	private string weaponName = string.Empty;
	private string weaponData = string.Empty;
	/// <summary>
	/// A default pair has key 0, which is never later than Time.time, so its null text is never
	/// drawn.
	/// </summary>
	private KeyValuePair<float, string> status, mainStatus;
	private List<KeyValuePair<float, string>> hudTexts = new List<KeyValuePair<float, string>>();
	private int line;

	void Awake()
	{
		instance = this;
	}

	#region Active
	public void SetActiveDisplay(bool active)
	{
		activeDisplay = active;
	}

	public void SetActiveScore(bool active)
	{
		activeScore = active;
	}

	public void SetActiveHeightAndAmmo(bool active)
	{
		activeHeightAndAmmo = active;
	}

	/// <summary>
	/// TNT Run shows no score and no ammo.
	/// </summary>
	public void InitTNTRun()
	{
		activeDisplay = true;
		activeScore = false;
		activeHeightAndAmmo = false;
	}
	#endregion
	#region Update data
	public void SetPlayersScore(int blue, int red, int max)
	{
		blueScore = blue;
		redScore = red;
		maxScore = max;
	}

	public void UpdateHeight(int h)
	{
		height = h;
	}

	public void UpdateWeaponAmmo(int a, int max)
	{
		ammo = a;
		maxAmmo = max;
	}

	public void UpdateWeaponName(string n)
	{
		weaponName = n;
	}

	public void ShowWeaponData(WeaponData.WData w)
	{
		// Damage, accuracy and recoil are truncated to whole numbers; rate and reload keep two
		// decimals, so 0.3 shows as 0.30.
		weaponData = "Damage " + (int)w.damage + "  Accuracy " + (int)w.accuracy + "  Recoil " + (int)w.recoil + "  Rate " + w.rate.ToString("f2") + "  Reload " + w.reload.ToString("f2");
	}

	public void AddHUDText(string text)
	{
		hudTexts.Add(new KeyValuePair<float, string>(Time.time + hudTextTime, text));
	}

	public void SetStatus(string text)
	{
		status = new KeyValuePair<float, string>(Time.time + statusTime, text);
	}

	public void SetMainStatus(string text)
	{
		mainStatus = new KeyValuePair<float, string>(Time.time + statusTime, text);
	}
	#endregion
	#region OnGUI
	void OnGUI()
	{
		line = 0;
		hudTexts.RemoveAll(h => h.Key <= Time.time);

		if (activeScore)
		{
			Line("Blue " + blueScore + " : " + redScore + " Red  (" + maxScore + " to win)");
		}

		// The score and the two status lines still draw when the display is switched off.
		if (activeDisplay)
		{
			if (activeHeightAndAmmo)
			{
				Line("Health " + height);
				Line("Ammo " + ammo + " / " + maxAmmo);
				Line(weaponName + "  " + weaponData);
			}

			for (int i = 0; i < hudTexts.Count; i++)
			{
				Line(hudTexts[i].Value);
			}
		}

		if (status.Key > Time.time)
		{
			Line(status.Value);
		}

		if (mainStatus.Key > Time.time)
		{
			Line(mainStatus.Value);
		}
	}

	void Line(string text)
	{
		if (text.Length > 0)
		{
			// Rows are 20 pixels apart starting at y 10, so the third drawn line sits at y 50;
			// empty texts take no row.
			GUI.Label(new Rect(10, 10 + 20 * line++, 800, 20), text);
		}
	}
	#endregion
}
