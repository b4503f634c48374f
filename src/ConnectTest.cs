/*
 * Photon lobby test. Start connects with the given version, picks a random player name, sets the
 * obscured prefs key and prepares weapons, creating new-game weapons only on the first run. OnGUI
 * creates or joins the single room by name, and joining loads the level.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Prefs;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;

public class ConnectTest : MonoBehaviour {
	public string version;
	public string levelName;
	void Start () {
		// Lets clients follow the level loaded by the master client.
		PhotonNetwork.automaticallySyncScene = true;
		PhotonNetwork.ConnectUsingSettings(version);
		PhotonNetwork.playerName = "Player" + Random.Range(1,9999);
		ObscuredPrefs.SetNewCryptoKey(GameData.GetString("CheatID"));
		WeaponsGame.Init(true);
		if(!PlayerPrefsSystem.GetFirstStart())
		{
			WeaponsGame.NewGameWeapons();
			PlayerPrefsSystem.SetFirstStart(true);
		}
	}

	void OnJoinedRoom() {
		Application.LoadLevel(levelName);
	}
	void OnGUI()
	{
		if(PhotonNetwork.connected)
		{
			if(!PhotonNetwork.inRoom)
			{
				if(PhotonNetwork.countOfRooms == 0)
				{
					if(GUI.Button(new Rect(0,0,100,30),"Create Room"))
					{
						// Creates a visible, open room capped at 16 players, and stores the player
						// name in PlayerPrefs under "Name".
						PhotonNetwork.CreateRoom("Tibers",true,true,16);
						PlayerPrefs.SetString("Name",PhotonNetwork.playerName);
					}
				}
				else
				{
					GUI.Label(new Rect(0,0,500,30),"The room has been created");
				}
				if(GUI.Button(new Rect(0,60,100,30),"Join Room"))
				{
					PhotonNetwork.JoinRoom("Tibers");
					PlayerPrefs.SetString("Name",PhotonNetwork.playerName);
				}
				// Shows one less than the server's player count, so 4 reported players reads 3.
				GUI.Label(new Rect(0,140,500,30),"Players in game: " + (PhotonNetwork.countOfPlayers - 1));
				GUI.Label(new Rect(0,160,500,30),"Version: " + version);
				// Written back every frame, so edits in the field rename the player at once.
				PhotonNetwork.playerName = GUI.TextField(new Rect(0,100,100,30),PhotonNetwork.playerName);
			}
		}
	}
}
