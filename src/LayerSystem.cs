/*
 * Shared layer numbers for player objects, and team strings spelled like the TeamList enum names.
 */
using UnityEngine;

public class LayerSystem : MonoBehaviour {

	public const int playerSkin = 31;
	public const int player = 30;
	public const int weapon = 29;
	public const int playerPhoton = 28;

	public const string RedTeam = "RedTeam";
	public const string BlueTeam = "BlueTeam";
	public const string NoTeam = "NoTeam";
}
