/*
 * Exercises the anti-cheat library: both detectors report to one logging handler, obscured bool
 * prefs are written and then read back a frame later, and an on-screen button rerolls an
 * ObscuredInt.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Prefs;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;

public class CheatTest : MonoBehaviour {
	public ObscuredInt n;

	// Use this for initialization
	void Start () {
		ObscuredCheatingDetector.StartDetection(()=>{
			Cheat();
		});

		SpeedHackDetector.StartDetection(()=>{
			Cheat();
		});

		ObscuredPrefs.SetBool("Test1",true);
		ObscuredPrefs.SetBool("Test2",false);
		ObscuredPrefs.SetBool("asdasd",false);
		qTimer.InNextFrame(()=>{
			print(ObscuredPrefs.GetBool("Test1"));
			print(ObscuredPrefs.GetBool("Test2"));
		});

	}
	void OnGUI()
	{
		GUI.Label(new Rect(20f, 20f, 100f, 50f), n.ToString());
		// Random.Range with ints excludes the upper bound, so n gets 1 to 98.
		if(GUI.Button(new Rect(20f, 40f, 100f, 50f), "Random"))
			n = Random.Range(1,99);
	}

	void Cheat()
	{
		print ("Cheat");
	}

}
