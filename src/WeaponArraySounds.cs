/*
 * Keeps per-weapon sound clip lists set in the Inspector and hands them out by index through the
 * instance stored in Awake. An index outside a list throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponArraySounds : MonoBehaviour
{
	private static WeaponArraySounds instance;

	public List<AudioClip> pistol = new List<AudioClip>();
	public List<AudioClip> assaultRifle = new List<AudioClip>();

	void Awake ()
	{
		instance = this;
	}

	public static AudioClip GetPistol(int s)
	{
		return instance.pistol[s];
	}
	
	public static AudioClip GetAssaultRifle(int s)
	{
		return instance.assaultRifle[s];
	}
}
