/*
 * Runs a team deathmatch round over Photon. StartGame opens team selection, and its callback
 * spawns or reactivates the local player and fetches the current score. Each death is handled on
 * the dying player's client: it scores for the killer's team, tells the killer by RPC to count the
 * kill, and respawns after three seconds. Scores travel to every client as absolute totals. Only
 * the master client decides when the limit is reached and broadcasts the finish, which pays out
 * money and loads the next scene.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Team deathmatch. Spawn and points.
/// </summary>
public class TeamDeathMatch : Photon.MonoBehaviour
{
	public RoundSystem roundScript;

	public ObscuredInt blueTeamScore,
					   redTeamScore,
					   maxTeamScore;
	/// <summary>
	/// scoreKills counts kills since this player's last death and is shown as HUD text; deathAds
	/// counts deaths toward the next interstitial ad.
	/// </summary>
	int scoreKills, deathAds;

	bool isActive, isFinish;

	/// <summary>
	/// Start game mode. Active score board and spawn player on map.
	/// </summary>
	public void StartGame()
	{
		isActive = true;

		//Score board
		UIMenu.instance.SetActiveScore(true);
		UIMenu.instance.SetActiveDisplay(false);

		//Get player team and spawn player
		UISelectTeam.Begin(SelectTeam);
	}
    /// <summary>
    /// Select player team
    /// </summary>
    /// <param name="t"></param>
	void SelectTeam(PlayerController.TeamList t)
	{
		roundScript.playerTeam = t;
		PhotonCustomValue.SetTeam(PhotonNetwork.player, t);

		// The networked player object is created only once; on later team selections the existing
		// one is reactivated.
		if (roundScript.player)
		{
			PlayerController.instance.SetActive(true);
		}
		else
		{
			Transform point = roundScript.SelectSpawn(t);
			roundScript.player = PhotonNetwork.Instantiate("Player/Player", point.position, point.rotation, 0);
		}

		PlayerController.instance.StartTeamDeathMatch(t);

        roundScript.mapCamera.SetActive(false);
        UIMenu.instance.SetActiveDisplay(true);

		//Update data about player
		UpdateScore(PhotonNetwork.player);
	}
    /// <summary>
    /// Add player team score
    /// </summary>
    /// <param name="t"></param>
    void AddScore(PlayerController.TeamList team)
    {
    	if (team == PlayerController.TeamList.BlueTeam)
    		blueTeamScore++;
    	else
    	if (team == PlayerController.TeamList.RedTeam)
    		redTeamScore++;

    	UpdateScore();
    }
    /// <summary>
    /// Update data player score
    /// </summary>
    void UpdateScore()
    {
    	// Sends the full totals, not a change, so every receiver overwrites its own counters with
    	// this client's values.
    	photonView.RPC("PhotonUpdateScore", PhotonTargets.All, (int)blueTeamScore, (int)redTeamScore);
    }
    /// <summary>
    /// Update data player score
    /// </summary>
    /// <param name="p"></param>
    void UpdateScore(PhotonPlayer p)
    {
    	// Sends the totals to one player only: the local player after team selection, or a newly
    	// joined player.
    	photonView.RPC("PhotonUpdateScore", p, (int)blueTeamScore, (int)redTeamScore);
    }
    /// <summary>
    /// Update score counter
    /// </summary>
    /// <param name="blue"></param>
    /// <param name="red"></param>
    [RPC]
    void PhotonUpdateScore(int blue, int red)
    {
    	blueTeamScore = blue;
    	redTeamScore = red;

    	UIMenu.instance.SetPlayersScore(blueTeamScore, redTeamScore, maxTeamScore);

        //If game over
    	if (PhotonNetwork.isMasterClient && !isFinish)
    	{
    		// Only the master client runs this check, and isFinish stops it once the finish RPC
    		// has arrived. Example: blue is at 9 with a limit of 10, a blue kill makes 10, and the
    		// master broadcasts a BlueTeam finish.
    		if (blueTeamScore >= maxTeamScore)
    			photonView.RPC("PhotonFinishTeamDeathmatch", PhotonTargets.All, (int)PlayerController.TeamList.BlueTeam);
    		else 
    		if (redTeamScore >= maxTeamScore)
    			photonView.RPC("PhotonFinishTeamDeathmatch", PhotonTargets.All, (int)PlayerController.TeamList.RedTeam);
    	}
    }
    /// <summary>
    /// Finish team deathmatch. 
    /// </summary>
    /// <param name="winner"></param>
    [RPC]
    void PhotonFinishTeamDeathmatch(int winner)
    {
    	PlayerController.TeamList win = (PlayerController.TeamList)winner;
    	isFinish = true;
    	//Cash for win or lose
    	int money = 0;

    	// Each client pays itself the win or lose base from GameData plus its own kill count; with
    	// a base of 100 and 5 kills the HUD shows +105.
    	if (win == PlayerController.instance.team) 
    	{
    		money = GameData.GetInt("TDMWinMoney") + PhotonCustomValue.GetKills(PhotonNetwork.player);
    	}
    	else
    	{
    		money = GameData.GetInt("TDMLoseMoney") + PhotonCustomValue.GetKills(PhotonNetwork.player);
    	}
        //HUD text sprite
        UIMenu.instance.AddHUDText("+" + money);
    	//Cash
    	PlayerPrefsSystem.AddMoney(money);

    	EventSystem.Dispatch("ActivePlayer", false);
        //Winners text show
    	if (win == PlayerController.TeamList.BlueTeam)
    		roundScript.OnSendUIMainStatus("@", "Blue Win", true);
    	else
    	if (win == PlayerController.TeamList.RedTeam)
    		roundScript.OnSendUIMainStatus("@", "Red Win", true);
    	
    	//Stop the network message queue
        qTimer.In(2f, () => {
            // Incoming network messages stop two seconds after the finish, before the scene loads
            // at four seconds.
            PhotonNetwork.isMessageQueueRunning = false;
        });
        
        PhotonCustomValue.PlayerDataClear(PhotonNetwork.player);
        //Load next level
        qTimer.In(4f, () => {
            roundScript.LoadLevel(SceneList.GetNextScene(roundScript.gameMode));
        });
    }
    /// <summary>
    /// Check player connect. All data resend.
    /// </summary>
    /// <param name="playerConnect"></param>
    void OnPhotonPlayerConnected(PhotonPlayer playerConnect)
    {
    	if (isActive)
    	{
    		UpdateScore(playerConnect);
    	}
    }
    /// <summary>
    /// Dead player
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="ID"></param>
    public void DeadPlayer(Vector3 pos, int ID)
    {
        //Killed by another player
    	if (ID != -1)
    	{
    		// ID is the killer's Photon player ID; -1 means the death had no killer, so only a
    		// status line is shown.
    		PhotonPlayer killer = PhotonPlayer.Find(ID);

    		PlayerPrefsSystem.AddDeaths();
    		
            // The killer's team score is raised here on the victim's client and then broadcast to
            // all clients.
            AddScore(PhotonCustomValue.GetTeam(killer));

    		roundScript.OnSendUIStatus(killer.name + " @ " + PhotonNetwork.playerName, false, "kill");
    		// The kill is counted on the killer's own client through a targeted RPC.
    		SetKills(killer);
    	}
    	else
    		roundScript.OnSendUIStatus(PhotonNetwork.playerName + " @", false, Localization.Get("dead"));

        deathAds++;
        // Every fourth death resets the counter and shows an interstitial after a random delay of
        // up to two seconds.
        if (deathAds >= 4)
        {
            deathAds = 0;
            qTimer.In(Random.value * 2f, () => {
                AdSystem.OnGoogleShowInterstital();
            });
        }

    	// A death ends the kill streak.
    	scoreKills = 0;
    	PhotonCustomValue.AddDeaths(PhotonNetwork.player);
    	//Don't show HUD (ammo and height)
        UIMenu.instance.SetActiveHeightAndAmmo(false);
    	PlayerController.instance.SetActive(false);
        //Spectate camera view
        SpectateCamera.SetActive(true, pos);
        //Respawn player
        qTimer.In(3f, () => {
            PlayerController.instance.SetActive(true);
            SpectateCamera.SetActive(false, Vector3.zero);
            PlayerController.instance.StartTeamDeathMatch();
            // The spawn point comes from the team stored at selection time, after the player is
            // reactivated.
            Transform point = roundScript.SelectSpawn(roundScript.playerTeam);
            PlayerController.instance.SetPosition(point.position);
        });
    }
    /// <summary>
    /// Set kills for killer player
    /// </summary>
    /// <param name="p"></param>
    void SetKills(PhotonPlayer p)
    {
    	photonView.RPC("PhotonSetKills", p);
    }
    /// <summary>
    /// Kills counter +1
    /// </summary>
    [RPC]
    void PhotonSetKills()
    {
    	// Runs only on the killer's client, so these counters and the HUD streak belong to the
    	// local player.
    	PhotonCustomValue.AddKills(PhotonNetwork.player);
    	GooglePlayServices.SetKills();
    	PlayerPrefsSystem.AddKills();
        scoreKills++;
        UIMenu.instance.AddHUDText(scoreKills.ToString());
    }
}
