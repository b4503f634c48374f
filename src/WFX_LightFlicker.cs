/*
 * Toggles the required Light on and off forever from a coroutine started in Start, keeping each
 * state for time seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Light))]
public class WFX_LightFlicker : MonoBehaviour {
	
	// Variables
	float timer;
	public float time = 0.05f;
	
	// Use this for initialization
	void Start () {
		timer = time;
        StartCoroutine("Flicker");
	}

    IEnumerator Flicker() {
        while (true)
        {
            light.enabled = !light.enabled;
            // The do-while holds each state for at least one frame.
            do
            {
                timer -= Time.deltaTime;
                yield return null;
            } while (timer > 0);
            timer = time;
        }
	}
}
