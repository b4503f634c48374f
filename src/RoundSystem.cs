using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The round on a map: starts the game mode beside it, picks spawn points and carries the status
/// lines to the HUD of every player.
/// </summary>
public class RoundSystem : Photon.MonoBehaviour
{
	public static RoundSystem instance;

	public GameMode.GameList gameMode;
	public PlayerController.TeamList playerTeam;
	public GameObject player;
	public GameObject mapCamera;

	#region Awake / Start
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// TeamDeathMatch stops the message queue before the next map loads.
		PhotonNetwork.isMessageQueueRunning = true;
		SceneList.Init();

		if (gameMode == GameMode.GameList.TeamDeathMatch)
		{
			GetComponent<TeamDeathMatch>().StartGame();
		}
		else
		{
			GetComponent<TNTRunMode>().StartGame();
		}
	}
	#endregion
	#region SelectSpawn
	public Transform SelectSpawn(PlayerController.TeamList team)
	{
		Transform[] spawns = GlobalMapData.instance.spawns;

		if (team == PlayerController.TeamList.BlueTeam)
		{
			spawns = GlobalMapData.instance.spawnsBlue;
		}
		else if (team == PlayerController.TeamList.RedTeam)
		{
			spawns = GlobalMapData.instance.spawnsRed;
		}

		return spawns[Random.Range(0, spawns.Length)];
	}
	#endregion
	#region DeadPlayer
	public void DeadPlayer(Vector3 pos, int id)
	{
		if (gameMode == GameMode.GameList.TeamDeathMatch)
		{
			GetComponent<TeamDeathMatch>().DeadPlayer(pos, id);
		}
		else
		{
			GetComponent<TNTRunMode>().DeadPlayer(pos);
		}
	}
	#endregion
	#region UI Status
	/// <summary>
	/// '@' in the text becomes the word; a line that is not local goes to every player.
	/// </summary>
	public void OnSendUIStatus(string text, bool local, string word)
	{
		SendStatus("PhotonSendUIStatus", text.Replace("@", word), local);
	}

	public void OnSendUIMainStatus(string text, string word, bool local)
	{
		SendStatus("PhotonSendUIMainStatus", text.Replace("@", word), local);
	}

	void SendStatus(string method, string text, bool local)
	{
		if (local)
		{
			photonView.RPC(method, PhotonNetwork.player, text);
		}
		else
		{
			photonView.RPC(method, PhotonTargets.All, text);
		}
	}

	[RPC]
	void PhotonSendUIStatus(string text)
	{
		UIMenu.instance.SetStatus(text);
	}

	[RPC]
	void PhotonSendUIMainStatus(string text)
	{
		UIMenu.instance.SetMainStatus(text);
	}
	#endregion
	#region LoadLevel / GetWeapons
	public void LoadLevel(string level)
	{
		PhotonNetwork.LoadLevel(level);
	}

	public static List<WeaponData.WData> GetWeapons()
	{
		return WeaponsGame.GetSelectWeapons();
	}
	#endregion
}
