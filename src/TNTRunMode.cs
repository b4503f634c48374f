/*
 * Runs a Photon round mode driven by the master client. It waits until a second player joins,
 * starts rounds, broadcasts status by RPC, and ends a round when at most one player still has a
 * team. Blocks drop when touched and are synced by list index, so every client must hold blocks in
 * the same order. Dying or spectating sets the team to NoTeam, which removes that player from the
 * count. After a finish, each client grants its own reward, and a new round starts 4 s later.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class TNTRunMode : Photon.MonoBehaviour {
	public List<Transform> blocks = new List<Transform>();
	public StatusGame status;
	/// <summary>
	/// isFinishRound blocks a second finish in the same round; isActive keeps the master callbacks
	/// off until StartGame runs.
	/// </summary>
	bool isFinishRound;
	bool isActive;
	public enum StatusGame
	{
		WaitPlayer,
		Starting,
		Playing,
		Ending
	}
	public RoundSystem roundScript;
	/// <summary>
	/// Non-master clients spectate from a NoTeam spawn until the master sends CreatePlayer.
	/// </summary>
	public void StartGame () {
		isActive = true;
		roundScript.mapCamera.SetActive(false);
		if(PhotonNetwork.isMasterClient)
		{
			ActivationWaitPlayer();
		}
		else
		{
			OnCreateSpectateCamera(Vector3.zero);
		}
		UIMenu.instance.InitTNTRun();
	}
	void OnPhotonPlayerConnected(PhotonPlayer playerConnect)
	{
		if(PhotonNetwork.isMasterClient && isActive)
		{
			if(status == StatusGame.WaitPlayer)
			{
				// The first join while waiting starts the round after 4 s.
				UpdateStatus(StatusGame.Starting);
				qTimer.In(4f,()=>{
					OnStartRound();
				});
			}
			else
			{
				// A late joiner gets the current status and each block's height offset from the
				// reset level -7, so a block at -12 is sent as -5.
				UpdateStatus(status,playerConnect);
				JSONArray ja = new JSONArray();
				for(int i = 0; i < blocks.Count ; i ++)
				{
					ja.Add(blocks[i].position.y + 7f);
				}
				photonView.RPC("ConnectPlayerCrashBlocks",playerConnect,ja.ToString());
			}
		}
	}
	void OnPhotonPlayerDisconnected(PhotonPlayer playerDisconnect)
	{
		if(PhotonNetwork.isMasterClient && isActive)
		{
			OnCheckPlayers();
		}
	}
	void ActivationWaitPlayer()
	{
		ResetBlocks();
		OnCreatePlayer();
		UpdateStatus(StatusGame.WaitPlayer);
		// The waiting message repeats every 4.5 s until status leaves WaitPlayer.
		qTimer.InNextFrame(()=>{
			WaitPlayer();
		});
	}
	void WaitPlayer()
	{
		roundScript.OnSendUIStatus(Localization.Get("Waiting for other players")+"...",true,string.Empty);
		qTimer.In(4.5f,()=>{
			if(status == StatusGame.WaitPlayer)
			{
				WaitPlayer();
			}
		});
	}
	void OnStartRound()
	{
		isFinishRound = false;
		ResetBlocks();
		if(PhotonNetwork.isMasterClient)
		{
			UpdateStatus(StatusGame.Starting);
			// With one player left, the master goes back to waiting instead of starting.
			if(PhotonNetwork.playerList.Length <= 1)
			{
				ActivationWaitPlayer();
			}
			else
			{
				photonView.RPC("CreatePlayer",PhotonTargets.All);
			}
		}
	}
	[RPC]
	void CreatePlayer()
	{
		// After 3 s the player is lifted 2 units and the master sets Playing; the survivor check
		// fires at the same delay.
		PlayingTimers();
		OnCreatePlayer();
		qTimer.In(3f,()=>{
			OnCheckPlayers();
		});
	}
	void PlayingTimers()
	{
		qTimer.In(3f,()=>{
			PlayerController.instance.SetPosition(PlayerController.instance.playerTransform.position + Vector3.up * 2f);
			roundScript.OnSendUIMainStatus("@","Game started",false);
			UpdateStatus(StatusGame.Playing);
		});
	}
	[RPC]
	void ConnectPlayerCrashBlocks(string d)
	{
		JSONArray ja = JSONArray.Parse(d);
		if(ja == null)
		{
			return;
		}
		for(int i = 0; i < ja.Length && i < blocks.Count; i++)
		{
			// The offset is truncated to an int and added to the local block, which is assumed to
			// sit at -7; zero means untouched.
			int ya = (int)ja[i].Number;
			if(ya != 0)
			{
				blocks[i].position += Vector3.up * ya;
			}
		}
	}
	void ResetBlocks()
	{
		for(int i = 0; i < blocks.Count ; i ++)
		{
			blocks[i].position = new Vector3(blocks[i].position.x,-7f,blocks[i].position.z);
		}
	}
	void UpdateStatus(StatusGame s , PhotonPlayer photonPlayer = null)
	{
		if(PhotonNetwork.isMasterClient)
		{
			if(photonPlayer == null)
			{
				photonView.RPC("PhotonUpdateStatus",PhotonTargets.All,s.ToString());
			}
			else
			{
				photonView.RPC("PhotonUpdateStatus",photonPlayer,s.ToString());
			}
		}
	}
[RPC]
	void PhotonUpdateStatus(string s)
	{
		// Enum.Parse needs an exact member name and throws on anything else.
		status = (StatusGame)System.Enum.Parse(typeof(StatusGame),s);
	}
	public void OnCheckPlayers()
	{
		if(PhotonNetwork.isMasterClient)
		{
			PhotonCheckPlayers();
		}
		else
		{
			photonView.RPC("PhotonCheckPlayers",PhotonNetwork.masterClient);
		}
	}
	[RPC]
	public void PhotonCheckPlayers()
	{
		// NoTeam players are dead or spectating. One survivor wins, none ends with no winner, and
		// two or more keep playing.
		if(PhotonNetwork.isMasterClient && isFinishRound == false)
		{
			PhotonPlayer[] players = PhotonNetwork.playerList;
			List<PhotonPlayer> activePlayers = new List<PhotonPlayer>();
			for(int i = 0; i < players.Length ; i++)
			{
				if(PhotonCustomValue.GetTeam(players[i]) != PlayerController.TeamList.NoTeam)
				{
					activePlayers.Add(players[i]);
				}
			}
			if(activePlayers.Count == 1)
			{
				OnFinishRound(activePlayers[0]);
			}
			else if(activePlayers.Count == 0)
			{
				OnFinishRound();
			}
		}
	}
	void OnFinishRound(PhotonPlayer p)
	{
		UpdateStatus(StatusGame.Ending);
		roundScript.OnSendUIMainStatus(p.name + " @","Won",false);
		photonView.RPC("PhotonFinishRound",PhotonTargets.All,p.ID);
	}
	void OnFinishRound()
	{
		UpdateStatus(StatusGame.Ending);
		roundScript.OnSendUIMainStatus("@","No winners",false);
		// -1 matches no player ID, so every client takes the loser branch.
		photonView.RPC("PhotonFinishRound",PhotonTargets.All,-1);
	}
	[RPC]
	void PhotonFinishRound(int ID)
	{
		CancelInvoke("CrashBlocks");
		isFinishRound = true;
		if(PhotonNetwork.player.ID == ID)
		{
			// The winner earns money equal to the room's player count, e.g. 5 with five players;
			// everyone else gets 1.
			int money = PhotonNetwork.playerList.Length;
			PlayerPrefsSystem.AddMoney(money);
			PhotonCustomValue.AddKills(PhotonNetwork.player);
			UIMenu.instance.AddHUDText("+"+ money);
			if(PlayerPrefsSystem.GetSound())qSoundManager.Play("Win");
		}
		else
		{
			PlayerPrefsSystem.AddMoney(1);
			UIMenu.instance.AddHUDText("+1");
			if(PlayerPrefsSystem.GetSound())qSoundManager.Play("Lose");
		}
		// Every client resets its blocks here, but only the master advances the round.
		qTimer.In(4f,()=>{
			OnStartRound();
		});
	}
	public void DeadPlayer(Vector3 pos)
	{
		if(status != StatusGame.Playing)
		{
			Transform spawnPoint = roundScript.SelectSpawn(PlayerController.TeamList.NoTeam);
			PlayerController.instance.SetPosition(spawnPoint.position);
			PlayerController.instance.StartTNTRun();
		}
		else
		{
			roundScript.OnSendUIStatus(PhotonNetwork.playerName+" @",false,"dead");
			PhotonCustomValue.AddDeaths(PhotonNetwork.player);
			OnCreateSpectateCamera(pos);
			if(PlayerPrefsSystem.GetSound())qSoundManager.Play("DeathPlayer");
			qTimer.In(Random.value * 2f,()=>{
				AdSystem.OnGoogleShowInterstital();
			});
			OnCheckPlayers();
		}
	}
	void OnCreatePlayer()
	{
		// Random.value plus 1 rounds to 1 or 2, so 0.3 gives team 1 and 0.7 gives team 2.
		roundScript.playerTeam = (PlayerController.TeamList)Mathf.RoundToInt(Random.value + 1f);
		PhotonCustomValue.SetTeam(PhotonNetwork.player,roundScript.playerTeam);
		Transform spawnPoint = roundScript.SelectSpawn(roundScript.playerTeam);
		SpectateCamera.SetActive(false,Vector3.zero);
		// The network player is instantiated once, then reused by moving and reactivating it.
		if(!roundScript.player)
		{
			roundScript.player = PhotonNetwork.Instantiate("Player/Player", spawnPoint.position, spawnPoint.rotation, 0);
		}
		else
		{
			PlayerController.instance.SetPosition(spawnPoint.position);
			PlayerController.instance.SetActive(true);
		}
		PlayerController.instance.StartTNTRun(roundScript.playerTeam);
	}
	void OnCreateSpectateCamera(Vector3 pos)
	{
		if(roundScript.player)
		{
			PlayerController.instance.SetActive(false);
		}
		// Vector3.zero means no position was given, so a NoTeam spawn is used.
		if(pos == Vector3.zero)
		{
			Transform spawnPoint = roundScript.SelectSpawn(PlayerController.TeamList.NoTeam);
			pos = spawnPoint.position;
		}
		SpectateCamera.SetActive(true,pos);
		PhotonCustomValue.SetTeam(PhotonNetwork.player,PlayerController.TeamList.NoTeam);
	}
	public void OnTriggerBlock(Transform t)
	{
		if(status == StatusGame.Playing)
		qTimer.In(1f,()=>{
			// Block names must be their integer index in blocks, or int.Parse throws. The drop
			// happens 1 s after the touch.
			photonView.RPC("PhotonOnTriggerBlock",PhotonTargets.All,int.Parse(t.name));
		});
	}
	[RPC]
	void PhotonOnTriggerBlock(int i)
	{
		if(i < 0 || i >= blocks.Count)
		{
			return;
		}
		// A block steps -7, -12, -17, then jumps back to -7.
		if(blocks[i].position.y > -17f )
			blocks[i].position += Vector3.down * 5f;
		else
			blocks[i].position += Vector3.up * 10f;
	}
}
