/// <summary>
/// Holds the game modes a match can run: team deathmatch or TNT Run.
/// </summary>
public class GameMode
{
	public enum GameList
	{
		TeamDeathMatch,
		TNTRun
	}
}
