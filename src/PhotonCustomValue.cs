using ExitGames.Client.Photon;

/// <summary>
/// Team, kills and deaths of a player, kept in its custom properties so every player sees them.
/// </summary>
public class PhotonCustomValue
{
	#region Team
	public static void SetTeam(PhotonPlayer p, PlayerController.TeamList team)
	{
		Set(p, "Team", (int)team);
	}

	public static PlayerController.TeamList GetTeam(PhotonPlayer p)
	{
		return (PlayerController.TeamList)GetInt(p, "Team");
	}
	#endregion
	#region Kills / Deaths
	public static int GetKills(PhotonPlayer p)
	{
		return GetInt(p, "Kills");
	}

	public static void AddKills(PhotonPlayer p)
	{
		Set(p, "Kills", GetKills(p) + 1);
	}

	public static void AddDeaths(PhotonPlayer p)
	{
		Set(p, "Deaths", GetInt(p, "Deaths") + 1);
	}
	#endregion
	#region PlayerDataClear
	public static void PlayerDataClear(PhotonPlayer p)
	{
		Hashtable h = new Hashtable();
		h["Team"] = null;
		h["Kills"] = null;
		h["Deaths"] = null;
		p.SetCustomProperties(h);
	}
	#endregion
	#region Get / Set
	/// <summary>
	/// An unset value reads as 0, which is NoTeam for the team.
	/// </summary>
	private static int GetInt(PhotonPlayer p, string key)
	{
		object v = p.customProperties[key];
		return v == null ? 0 : (int)v;
	}

	private static void Set(PhotonPlayer p, string key, int value)
	{
		Hashtable h = new Hashtable();
		h[key] = value;
		p.SetCustomProperties(h);
	}
	#endregion
}
