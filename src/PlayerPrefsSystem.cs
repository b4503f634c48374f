/*
 * Static read and write helpers for locally saved player data, each bound to a fixed key. Money,
 * kills, deaths, the first-start flag and the name go through ObscuredPrefs, while sensitivity,
 * the FPS meter and sound go through the Load and Save helpers. Each getter supplies the value
 * used when nothing has been saved yet. The Add methods read the stored value, add to it and write
 * it back, so callers never keep their own copy of the count.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Player saves.
/// </summary>
public class PlayerPrefsSystem : MonoBehaviour 
{
	#region Money
	/// <summary>
	/// Return player money from local file
	/// </summary>
	/// <returns></returns>
	public static int GetMoney()
	{
		// Returns 0 until SetMoney or AddMoney has stored a value.
		return ObscuredPrefs.GetInt("Money", 0);
	}
    /// <summary>
    /// Set money to player
    /// </summary>
    /// <param name="money"></param>
	public static void SetMoney(int money)
	{
		ObscuredPrefs.SetInt("Money", money);
	}
    /// <summary>
    /// Add money to player from local file
    /// </summary>
    /// <param name="money"></param>
	public static void AddMoney(int money)
	{
		// Read, add, write: with 120 stored, AddMoney(30) saves 150, and a negative amount
		// subtracts. The sum is a plain int addition, so it can overflow near int.MaxValue.
		int currentMoney = ObscuredPrefs.GetInt("Money");

		ObscuredPrefs.SetInt("Money", currentMoney + money);
	}
	#endregion

	#region Kills
    /// <summary>
    /// Return kills from player
    /// </summary>
    /// <returns></returns>
	public static int GetKills()
	{
		return ObscuredPrefs.GetInt("Kills", 0);
	}
    /// <summary>
    /// Set kills to player
    /// </summary>
    /// <param name="kills"></param>
	public static void SetKills(int kills)
	{
		ObscuredPrefs.SetInt("Kills", kills);
	}
    /// <summary>
    /// Add kills to player
    /// </summary>
	public static void AddKills()
	{
		// Always adds exactly one; use SetKills to write any other value.
		int currentKills = ObscuredPrefs.GetInt("Kills");

		ObscuredPrefs.SetInt("Kills", currentKills + 1);
	}
	#endregion

	#region Deaths
    /// <summary>
    /// Return deaths from player
    /// </summary>
    /// <returns></returns>
	public static int GetDeaths()
	{
		return ObscuredPrefs.GetInt("Deaths", 0);
	}
    /// <summary>
    /// Set deaths to player
    /// </summary>
    /// <param name="deaths"></param>
	public static void SetDeaths(int deaths)
	{
		ObscuredPrefs.SetInt("Deaths", deaths);
	}
    /// <summary>
    /// Add deaths to player
    /// </summary>
	public static void AddDeaths()
	{
		// Same one-step increment as AddKills, kept under its own key.
		int currentDeaths = ObscuredPrefs.GetInt("Deaths");

		ObscuredPrefs.SetInt("Deaths", currentDeaths + 1);
	}
	#endregion

	#region Settings
    /// <summary>
    /// Return player camera sensitivity
    /// </summary>
    /// <returns></returns>
	public static Vector2 GetSensitivity()
	{
		// Both axes default to 0.3 when no sensitivity has been saved.
		return Load.LoadVector2("Sensitivity", new Vector2(0.3f, 0.3f));
	}
    /// <summary>
    /// Set player camera sensitivity
    /// </summary>
    /// <param name="sensitivity"></param>
	public static void SetSensitivity(Vector2 sensitivity)
	{
		Save.SaveVector2("Sensitivity", sensitivity);
	}
    /// <summary>
    /// Return player option fps meter
    /// </summary>
    /// <returns></returns>
	public static bool GetFPSMeter()
	{
		return Load.LoadBool("FPSMeter", false);
	}
    /// <summary>
    /// Set player option fps meter
    /// </summary>
    /// <param name="fpsMeter"></param>
	public static void SetFPSMeter(bool fpsMeter)
	{
		Save.SaveBool("FPSMeter", fpsMeter);
	}
    /// <summary>
    /// Return first start flag
    /// </summary>
    /// <returns></returns>
    public static bool GetFirstStart()
    {
        // False until SetFirstStart stores a value, so a fresh install reads as false.
        return ObscuredPrefs.GetBool("FirstStart", false);
    }
    /// <summary>
    /// Set first start flag
    /// </summary>
    /// <param name="f"></param>
    public static void SetFirstStart(bool f)
    {
        ObscuredPrefs.SetBool("FirstStart", f);
    }
    /// <summary>
    /// Return player name nickmane from local file
    /// </summary>
    /// <returns></returns>
    public static string GetPlayerName()
    {
        // No default is passed here, so an unsaved name returns whatever ObscuredPrefs gives for a
        // missing key.
        return ObscuredPrefs.GetString("PlayerName");
    }
    /// <summary>
    /// Set nickname to player
    /// </summary>
    /// <param name="n"></param>
    public static void SetPlayerName(string n)
    {
        ObscuredPrefs.SetString("PlayerName", n);
    }
    /// <summary>
    /// Return player sound options enabled or disable
    /// </summary>
    /// <returns></returns>
    public static bool GetSound()
    {
        // Sound is the only setting here that defaults to on.
        return Load.LoadBool("Sound", true);
    }
    /// <summary>
    /// Set player sound options
    /// </summary>
    /// <param name="n"></param>
    public static void SetSound(bool n)
    {
        Save.SaveBool("Sound", n);
    }
	#endregion
}
