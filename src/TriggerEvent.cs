/*
 * Fires the inspector-assigned event when a player-layer collider enters this trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvent : MonoBehaviour
{
	public UnityEvent triggerEvent;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerSystem.player)
			triggerEvent.Invoke();
	}
}
