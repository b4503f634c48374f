using Prime31;

public class GooglePlayServices
{
	/// <summary>
	/// One step of the kills achievement named in GameData.
	/// </summary>
	public static void SetKills()
	{
		PlayGameServices.incrementAchievement(GameData.GetString("KillsAchievement"), 1);
	}
}
