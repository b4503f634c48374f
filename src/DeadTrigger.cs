/*
 * Trigger volume that calls DamageTrigger only for the locally owned player entering it.
 */
using UnityEngine;

public class DeadTrigger : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		PlayerController player = other.GetComponent<PlayerController>();
		if (player != null && player.photonView.isMine) {
			player.DamageTrigger();
		}
	}
}
