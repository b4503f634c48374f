/*
 * Hit zone that scales incoming damage by its DamageList kind and forwards it to the owning
 * PlayerController.
 */
using UnityEngine;

public class PlayerDamageSystem : MonoBehaviour {

	public PlayerController controller;

	public DamageList damage;
	
	void Start(){
		qTimer.In(0.5f, delegate() {
			tag = controller.team.ToString();
		});
	}

	void Damage(int d){
		switch(damage){
			case DamageList.Plus: {
				// The integer range excludes its top, so d = 10 gives 20 to 29; Minus leaves d
				// unchanged.
				d = Random.Range(d*2, d*3);
				break;
			}
			case DamageList.Normal: {
				d = Random.Range(d, d*2);
				break;
			}
		}
		controller.Damage(d);
	}

	public enum DamageList {
		Normal, Plus, Minus
	}
}
