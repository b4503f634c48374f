/*
 * Runs one networked player: the owner's client handles movement, mouse look, weapon switching and
 * health, while other clients only ease the object toward streamed values. Team, pose, camera
 * pitch and a moving flag stream continuously through OnPhotonSerializeView. Position resets,
 * skin, visibility, damage and footsteps go as one-off RPCs, which the owner replays to each
 * newcomer. Damage is always applied on the owner's client, the only one that reports deaths to
 * RoundSystem.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerController : Photon.MonoBehaviour {

	[Header("Player")]
	public PlayerSkin playerSkin;
	public qController playerController;
	public qCamera playerCamera;
	public WeaponSelect playerWeapons;
	public Transform playerTransform;
	public AudioSource playerSoundSource;

	[Header("Player Data")]
	public TeamList team;
	private bool isDead;
	public ObscuredInt height = 100;
	/// <summary>
	/// False during the grace window set by ActiveDamage; PhotonDamage ignores every hit while it
	/// is false.
	/// </summary>
	private ObscuredBool isDamage;
	public AudioClip[] footstepSounds;
	
	[Header("Photon")]
	public PhotonClass photon;

	private bool isMove = true;

	[System.Serializable]
	public class PhotonClass {
		public bool isMovePlayer;
		public Vector3 position;
		public Quaternion rotation;
		public float cameraPositionX;

		public int skin;

		public float lerp = 10f;
	}

	public enum TeamList {
		NoTeam, RedTeam, BlueTeam
	}

	public static PlayerController instance;
	/// <summary>
	/// Owner: becomes instance, enables control and camera, and starts the grace window. Others:
	/// moved to the playerPhoton layer with the controller disabled, so only streamed values move
	/// them.
	/// </summary>
	void Awake(){
		name = photonView.owner.name;
		if(photonView.isMine){
			instance = this;
			playerController.enabled = true;
			playerCamera.gameObject.SetActive(true);
			ActiveDamage();
			
			qInput.AddEventListener("SelectWeapon", qInput.PressList.PressDown, SelectWeapon);
			EventSystem.AddEventListener("ActivePlayer", SetActiveMove);
		} else {
			gameObject.layer = LayerSystem.playerPhoton;
			playerController.controller.enabled = false;
		}
	}

	void OnEnable(){
		if(photonView.isMine){
            playerCamera.BobStepCallback += Footstep;
            playerController.controller.enabled = true;
        } else {
            InvokeRepeating("UpdatePhoton", 0.01f, 0.01f);
            playerSkin.SetSkin(team, photon.skin);
		}
	}

    void OnDisable() {
        if (photonView.isMine) {
            playerCamera.BobStepCallback -= Footstep;
        } else {
            CancelInvoke("UpdatePhoton");
        }
    }

	void Update () {
		if(photonView.isMine){
			if(isMove){
				UpdateMovePlayer();
				UpdateMouseLook();
			}
		}
	}



	#region Photon

	/// <summary>
	/// Reads must follow the write order exactly; changing one side alone garbles every field after
	/// it.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if(stream.isWriting){
			stream.SendNext(team);
			stream.SendNext(playerTransform.position);
			stream.SendNext(playerTransform.rotation);
			stream.SendNext(playerCamera.mTransform.localEulerAngles.x);
			stream.SendNext(photon.isMovePlayer);
		} else {
			team = (TeamList)stream.ReceiveNext();
			photon.position = (Vector3)stream.ReceiveNext();
			photon.rotation = (Quaternion)stream.ReceiveNext();
			photon.cameraPositionX = (float)stream.ReceiveNext();
			photon.isMovePlayer = (bool)stream.ReceiveNext();
		}
	}

	/// <summary>
	/// These RPCs are not buffered, so the owner sends them straight to the newcomer.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player){
		if(photonView.isMine){
			SetPosition(playerTransform.position, player);
			SetSkin(player, team, photon.skin);
            SetActive(!isDead);
		}
	}

	#endregion



	#region UPDATE PHOTON

	void UpdatePhoton(){
            playerTransform.position = Vector3.Lerp(playerTransform.position, photon.position, Time.deltaTime * photon.lerp);
            playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, photon.rotation, Time.deltaTime * photon.lerp);
	}

	#endregion



	#region UPDATE MOVE PLAYER

	void UpdateMovePlayer(){
		// Only horizontal velocity counts, so jumping or falling in place is not moving; the flag
		// drives limb swing in PlayerSkin.
		if(playerController.controller.velocity.x != 0f || playerController.controller.velocity.z != 0f){
            photon.isMovePlayer = true;
		}
		else{
            photon.isMovePlayer = false;
		}
	}

	#endregion



	#region UPDATE MOUSE LOOK

	void UpdateMouseLook(){
		Vector2 r = new Vector2(qInput.GetAxis("Mouse X"), qInput.GetAxis("Mouse Y"));
		playerCamera.UpdateMouse(r);
	}

	#endregion



	#region WEAPONS

	void SelectWeapon(){
		playerWeapons.SelectNextSlot();
	}

	#endregion



	#region Damage


	public void Damage(int d){
		// Runs only on this player's owner, with the local player's ID as attacker, so one client
		// owns the health value.
		photonView.RPC("PhotonDamage", photonView.owner, d, PhotonNetwork.player.ID);
	}

	public void DamageTrigger(){
		// Called locally with no message info, so the age check is skipped and the killer ID stays
		// -1.
		PhotonDamage(1000, -1, null);
	}

	/// <summary>
	/// Skips hits while dead or in grace, hits older than 0.6 s by network time, and negative
	/// amounts; a known sender's ID replaces id. The camera kick is an integer from -15 to 14.
	/// </summary>
	[RPC]
	void PhotonDamage(int d, int id, PhotonMessageInfo info = null){
		if(!isDead && isDamage){
			if(info != null){
				if(info.timestamp + 0.6f < PhotonNetwork.time)
					return;
				if(info.sender != null)
					id = info.sender.ID;
			}
			if(d < 0)
				return;
			height -= d;
			if(photonView.isMine)
				UIMenu.instance.UpdateHeight(height);
		 	playerCamera.AddForceRotation(Random.Range(-15, 15));
			if(height <= 0){
				isDead = true;
				RoundSystem.instance.DeadPlayer(playerTransform.position, id);
			}
		}
	}

	#endregion



	#region GAMES


	public void StartTeamDeathMatch(){
		StartTeamDeathMatch(team);
	}

	/// <summary>
	/// A team change resets the skin to 0 and tells other clients; health goes back to 100 and a
	/// new grace window starts.
	/// </summary>
	public void StartTeamDeathMatch(TeamList t){
		if(team != t){
			team = t;
			photon.skin = 0;
			SetSkin(team, photon.skin);
		}

		isDead = false;

		height = 100;
		UIMenu.instance.UpdateHeight(instance.height);

		UIMenu.instance.SetActiveHeightAndAmmo(true);
		ActiveDamage();

		EventSystem.Dispatch("StartGameTDM");
	}

	public void StartTNTRun(){
		StartTNTRun(team);
	}

	public void StartTNTRun(TeamList t){
		if(team != t){
			team = t;
			photon.skin = 0;
			SetSkin(team, photon.skin);
		}

		isDead = false;

		// Health comes from GameData here, and speed and momentum are reset.
		height = GameData.GetInt("DefaultHeight");
		playerController.speed = 8f;
		playerController.moveDirection = Vector3.zero;
	}

	public void ActiveDamage(){
		isDamage = false;
		qTimer.In(3.5f, delegate() {
			isDamage = true;
			return;
		});
	}

	#endregion



	#region SET ACTIVE

	public void SetActive(bool active){
		// Sent through the local player's view, not this object's, to every client including the
		// sender.
		instance.photonView.RPC("PhotonSetActive", PhotonTargets.All, active);
	}

	[RPC]
	void PhotonSetActive(bool active){
        
		gameObject.SetActive(active);
	}

	#endregion



	#region SET POSITION

	public void SetPosition(Vector3 pos, PhotonPlayer player){
		photonView.RPC("PhotonSetPosition", player, pos);
	}

	public void SetPosition(Vector3 pos){
		photonView.RPC("PhotonSetPosition", PhotonTargets.Others, pos);
		playerTransform.position = pos;
	}

	/// <summary>
	/// Setting photon.position too stops UpdatePhoton from easing the object back to the old
	/// streamed target.
	/// </summary>
	[RPC]
	void PhotonSetPosition(Vector3 pos){
		playerTransform.position = pos;
		photon.position = pos;
	}

	#endregion



	#region SET SKIN

	void SetSkin(TeamList team, int skin){
		photonView.RPC("PhotonSetSkin", PhotonTargets.Others, (int)team, skin);
	}

	void SetSkin(PhotonPlayer p, TeamList team, int skin){
		photonView.RPC("PhotonSetSkin", p, (int)team, skin);
	}

	[RPC]
	void PhotonSetSkin(int t, int skin){
		playerSkin.SetSkin((TeamList)t, skin);
	}

	#endregion



	#region SET MOVE

	void SetActiveMove(object b){
		isMove = (bool)b;
		playerController.SetMove(isMove);
	}

	#endregion



	#region AUDIO

	void Footstep(){
        // Fired by the camera's bob step; every client, this one included, plays the sound.
        photonView.RPC("PhotonFootstep", PhotonTargets.All);
	}

	[RPC]
	void PhotonFootstep(){
		// Integer Random.Range excludes the top, so every clip can be picked; at least one clip is
		// needed.
		if(PlayerPrefsSystem.GetSound())
			playerSoundSource.PlayOneShot(footstepSounds[Random.Range(0, footstepSounds.Length)]);
	}

	#endregion
}
