/*
 * Animates and textures the body seen for remote players. The owner's own copy is hidden one frame
 * after start. Each frame the limbs are eased toward poses chosen by the streamed moving flag, the
 * weapon AnimState and the streamed camera pitch. SetSkin, reached through PlayerController's skin
 * RPC or on enable, rebuilds the sprite name used by every MeshAtlas.
 */
using UnityEngine;

public class PlayerSkin : MonoBehaviour {

	public PlayerController.TeamList team;

	public AnimState state;

	public PlayerController playerController;

	public Transform leftHand;
	public Transform rightHand;
	public Transform leftLeg;
	public Transform rightLeg;

	[Header("NGUIAtlas")]
	public MeshAtlas[] meshAtlas;

	/// <summary>
	/// Used both as the walk-cycle frequency for the cosine and as the easing rate for every limb.
	/// </summary>
	public float animationSpeed = 2f;
	/// <summary>
	/// Peak swing in degrees; the cosine keeps each limb between -angle and +angle.
	/// </summary>
	public float angle = 50f;

	void Start(){
		qTimer.InNextFrame(delegate() {
			if(playerController.photonView.isMine){
				gameObject.SetActive(false);
			}
		});
	}

	void Update(){
		// Camera pitch in degrees as streamed, usually 0 to 360. A Pistol pose with pitch 10 aims
		// at -80 around x, and with pitch 350 at 260, the same as -100.
		float rY = playerController.photon.cameraPositionX;

		if(playerController.photon.isMovePlayer){
			float wave = Mathf.Cos(Time.time * animationSpeed);

			// Legs and Default arms use opposite signs, so each pair swings out of phase.
			float swingAngle = wave * angle;

			// Each Lerp moves a fraction Time.deltaTime × animationSpeed of the way, so limbs
			// approach a target rather than snapping to it.
			if(state == AnimState.Default){
				rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.Euler(Vector3.left * -swingAngle), Time.deltaTime * animationSpeed);
				leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.Euler(Vector3.left * swingAngle), Time.deltaTime * animationSpeed);
			}else if(state == AnimState.Pistol){
				rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.Euler(Vector3.left * (90f - rY)), Time.deltaTime * animationSpeed);
				leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.Euler(Vector3.left * swingAngle), Time.deltaTime * animationSpeed);
			}else if(state == AnimState.MachineGun){
				rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, -15, 0)), Time.deltaTime * animationSpeed);
				leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, 25, 0)), Time.deltaTime * animationSpeed);
			}else if(state == AnimState.Zombie){
                rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, 0, 0)), Time.deltaTime * animationSpeed);
                leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, 0, 0)), Time.deltaTime * animationSpeed);
            }

			leftLeg.localRotation = Quaternion.Lerp(leftLeg.localRotation, Quaternion.Euler(Vector3.left * swingAngle), Time.deltaTime * animationSpeed);
			rightLeg.localRotation = Quaternion.Lerp(rightLeg.localRotation, Quaternion.Euler(Vector3.left * -swingAngle), Time.deltaTime * animationSpeed);
		}else{
            // When standing still, only Default arms and the legs relax to identity; weapon states
            // keep their aiming arm poses.
            if (state == AnimState.Default) {
                rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.identity, Time.deltaTime * animationSpeed);
                leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.identity, Time.deltaTime * animationSpeed);
            } else if (state == AnimState.Pistol) {
                rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.Euler(Vector3.left * (90f - rY)), Time.deltaTime * animationSpeed);
                leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.identity, Time.deltaTime * animationSpeed);
            }else if(state == AnimState.MachineGun){
				rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, -15, 0)), Time.deltaTime * animationSpeed);
				leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, 25, 0)), Time.deltaTime * animationSpeed);
			}else if(state == AnimState.Zombie){
                rightHand.localRotation = Quaternion.Lerp(rightHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, 0, 0)), Time.deltaTime * animationSpeed);
                leftHand.localRotation = Quaternion.Lerp(leftHand.localRotation, Quaternion.Euler(new Vector3(-90f + rY, 0, 0)), Time.deltaTime * animationSpeed);
            }

			leftLeg.localRotation = Quaternion.Lerp(leftLeg.localRotation, Quaternion.identity, Time.deltaTime * animationSpeed);
			rightLeg.localRotation = Quaternion.Lerp(rightLeg.localRotation, Quaternion.identity, Time.deltaTime * animationSpeed);
		}
	}

	public void SetSkin(PlayerController.TeamList tm, int skin){
		// Nothing changes when tm equals the team field. Otherwise any team other than RedTeam,
		// NoTeam included, uses the Blue prefix, so RedTeam with skin 2 gives "Red2".
		if(team != tm){
			string teamName = "Blue";
			if(tm == PlayerController.TeamList.RedTeam){
				teamName = "Red";
			}

			for(int i = 0; i < meshAtlas.Length; i++){
				meshAtlas[i].mSpriteName = teamName + skin.ToString();
				meshAtlas[i].UpdateMeshTextures();
			}
		}
	}

	public enum AnimState {
		Default, Pistol, MachineGun, Zombie
	}
}
