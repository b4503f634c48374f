/*
 * Holds the map's spawn point lists and exposes the latest instance, set in Awake.
 */
using UnityEngine;

public class GlobalMapData : MonoBehaviour 
{
	public Transform[] spawnsBlue;
	
	public Transform[] spawnsRed;

	public Transform[] spawns;

	public static GlobalMapData instance;

	void Awake()
	{
		instance = this;
	}
}
