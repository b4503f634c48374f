/*
 * Chooses and plays a player's weapon sounds on every client. SetWeaponSounds sends the weapon
 * view and a fire-sound index to all clients. Each client then picks the matching SoundsClass from
 * sounds and replaces its fire clip from WeaponArraySounds. Play sends fire, reload and empty-ammo
 * cues as RPCs. PhotonPlay drops cues more than half a second old and plays the rest only when
 * sound is enabled in PlayerPrefsSystem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponSounds : Photon.MonoBehaviour
{
	public WeaponData.WView selectWeapon;
	public SoundsClass selectSounds;
	public AudioSource source;
	public List<SoundsClass> sounds = new List<SoundsClass>();

	#region SetWeaponSounds
	public void SetWeaponSounds(WeaponData.WView selectWeapon, int selectFire)
	{
		// The enum is sent as an int and cast back on arrival.
		photonView.RPC("PhotonSetWeaponSounds", PhotonTargets.All, (int)selectWeapon, selectFire);
	}
	
	[RPC]
	void PhotonSetWeaponSounds(int selectW, int selectFire)
	{
		selectWeapon = (WeaponData.WView)selectW;

		// The first entry with a matching weapon wins. If none matches, selectSounds keeps its
		// earlier entry.
		for(int i = 0, c = sounds.Count; i < c; i++)
		{
			if(selectWeapon == sounds[i].weapon)
			{
				selectSounds = sounds[i];
				break;
			}
		}
		
		SelectFireSound(selectFire);
	}

	void SelectFireSound(int f)
	{
		// Views not listed here leave the fire clip unchanged.
		switch(selectWeapon)
		{
			case WeaponData.WView.Pistol:
				// Writes into the SoundsClass entry held in sounds, so the chosen clip stays in
				// that entry for later selections.
				selectSounds.fire = WeaponArraySounds.GetPistol(f);
				break;
			case WeaponData.WView.SubmachineGun:
				selectSounds.fire = WeaponArraySounds.GetPistol(f);
				break;
			case WeaponData.WView.AssaultRifle:
				selectSounds.fire = WeaponArraySounds.GetAssaultRifle(f);
				break;
		}
	}
	#endregion
	#region Play
	public void Play(float pitch, SelectSoundList s)
	{
		// Only these three values are sent; any other value does nothing.
		switch(s)
		{
			case SelectSoundList.Fire:
			case SelectSoundList.Reload:
			case SelectSoundList.EmptyAmmo:
				photonView.RPC("PhotonPlay", PhotonTargets.All, pitch, (int)s);
				break;
		}
	}
	
	[RPC]
	void PhotonPlay(float pitch, int s, PhotonMessageInfo info)
	{
		// Drops old cues. For example, a cue sent at 100.0 that arrives at network time 100.6
		// fails the test (100.5 < 100.6) and is skipped.
		if(info.timestamp + 0.5f < PhotonNetwork.time) return;
		
		if(PlayerPrefsSystem.GetSound())
		{
			// Sets the pitch on the shared source before each one-shot.
			source.pitch = pitch;
			
			switch((SelectSoundList)s)
			{
				case SelectSoundList.Fire:
					source.PlayOneShot(selectSounds.fire);
					break;
				case SelectSoundList.Reload:
					source.PlayOneShot(selectSounds.reload);
					break;
				case SelectSoundList.EmptyAmmo:
					source.PlayOneShot(selectSounds.emptyAmmo);
					break;
			}
		}
	}
	#endregion
	#region Class / Struct
	public enum SelectSoundList
	{
		Fire,
		Reload,
		EmptyAmmo
	}
		
	[Serializable()]
	public class SoundsClass
	{
		public WeaponData.WView weapon;
		public AudioClip fire;
		public AudioClip reload;
		public AudioClip emptyAmmo;
	}
	#endregion
}
