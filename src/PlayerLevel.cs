/*
 * Keeps a single level and experience counter; SetExp adds points, carries the surplus over at
 * most one level-up per call, and fires UpExp and UpLevel events.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerLevel : MonoBehaviour {
	
	public ObscuredInt level = 1;
	public ObscuredInt maxLevel = 30;

	public ObscuredInt experience;
	public ObscuredInt nextExperienceLevel;

	void Start () {
		instance = this;

		// 250 per level: level 1 needs 250, level 3 needs 750.
		nextExperienceLevel = 250 + 250 * (level-1);
	}

	static PlayerLevel instance;
	public static void SetExp(int exp){
		if(instance.level != instance.maxLevel){
			instance.experience += exp;
			EventSystem.Dispatch("UpExp");

			if(instance.experience >= instance.nextExperienceLevel){
				instance.experience -= instance.nextExperienceLevel;
				instance.level++;
				
				instance.nextExperienceLevel = 250 + 250 * (instance.level-1);

				EventSystem.Dispatch("UpLevel");
			}
		}else{
			// At maxLevel, experience is pinned to the threshold, which keeps the bar full.
			instance.experience = instance.nextExperienceLevel;
		}
	}

	public static int GetExp(){
		return instance.experience;
	}

	public static int GetLevel(){
		return instance.level;
	}

	public static int GetNextExpLevel(){
		return instance.nextExperienceLevel;
	}
}
