using UnityEngine;

/// <summary>
/// Team choice: a button for each team; a click hides them and calls back with that team.
/// </summary>
public class UISelectTeam : MonoBehaviour
{
	public delegate void Callback(PlayerController.TeamList team);

	private static UISelectTeam instance;
	private Callback callback;

	public static void Begin(Callback c)
	{
		if (instance == null)
		{
			GameObject g = new GameObject("UISelectTeam");
			instance = g.AddComponent<UISelectTeam>();
		}

		instance.callback = c;
		instance.enabled = true;
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width / 2 - 160, Screen.height / 2, 150, 30), "Blue Team"))
		{
			Select(PlayerController.TeamList.BlueTeam);
		}

		if (GUI.Button(new Rect(Screen.width / 2 + 10, Screen.height / 2, 150, 30), "Red Team"))
		{
			Select(PlayerController.TeamList.RedTeam);
		}
	}

	void Select(PlayerController.TeamList team)
	{
		enabled = false;
		callback(team);
	}
}
