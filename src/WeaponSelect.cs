/*
 * Keeps a networked player's weapon loadout and the weapon in hand in step across Photon clients.
 * The owning client loads its slots from RoundSystem, sends each slot zipped to the other clients
 * through PhotonLoadWeapons, and sends slot changes through PhotonSelectWeapon. A remote copy
 * collects those slots, and if it has none it asks the owner to send them again through
 * GetLoadWeapon. SelectWeapon then hides every weapon and shows the one whose view matches the
 * chosen slot. The owner sees a first-person model; other clients see a third-person model that is
 * created the first time it is needed. selectSlot counts from 1, and 0 means no slot is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponSelect : Photon.MonoBehaviour
{
	[HeaderAttribute("Scripts")]
	public PlayerController playerController;

	private bool isMine;
	private bool isLoadWeapon;
	/// <summary>
	/// Index into weaponSlots, counting from 1; SelectWeapon subtracts 1 to read the list.
	/// PhotonWeaponSlotClear sets it to 0, which SelectWeapon rejects.
	/// </summary>
	public int selectSlot;
	public List<WeaponData.WData> weaponSlots = new List<WeaponData.WData>();
	/// <summary>
	/// Table of weapon models set up in the scene. A slot is matched to an entry by view, and every
	/// entry whose view matches the slot is shown.
	/// </summary>
	public List<WeaponClass> weapons = new List<WeaponClass>();
	public bool useWeapon = true;

	#region Start - OnEnable
	void Start()
	{
		if(photonView.isMine)
		{
			// Passing true also sends every slot to the other clients.
			LoadWeapons(true);
			EventSystem.AddEventListener("StartGameTDM", StartGameTDM);
		}
	}

	void OnEnable()
	{
		// A remote copy that is enabled with no slots asks the owner to send the loadout.
		if(photonView.isMine == false && weaponSlots.Count <= 0)
		{
			GetLoadWeapon();
		}
	}
	#endregion
	#region SelectNextWeapon / SelectLastWeapon
	public void SelectNextSlot()
	{
		if(useWeapon)
		{
			selectSlot++;
			
			// Wraps forward: with 3 slots, 3 becomes 4, which wraps to 1.
			if(selectSlot > weaponSlots.Count)
			{
				selectSlot = 1;
			}
			
			SelectWeapon();
		}
	}

	public void SelectLastSlot()
	{
		if(useWeapon)
		{
			selectSlot--;
			
			// Wraps backward: with 3 slots, 1 becomes 0, which wraps to 3. With no slots it ends
			// at 0, and SelectWeapon's range check then returns.
			if(selectSlot <= 0)
			{
				selectSlot = weaponSlots.Count;
			}
			
			SelectWeapon();
		}
	}
	#endregion
	#region SelectWeapon
	public void SelectWeapon()
	{
		if(useWeapon)
		{
			if(photonView.isMine)
			{
				// The owner sends the change to the others first. They receive it in
				// PhotonSelectWeapon and run this method down the non-owner branch.
				photonView.RPC("PhotonSelectWeapon", PhotonTargets.Others, selectSlot);
			}
			else
			{
				// A remote copy with no slots asks for them and stops here. The owner's reply
				// sends the slots, then the selection half a second later.
				if(weaponSlots.Count <= 0)
				{
					GetLoadWeapon();
					return;
				}
			}
			
			// Also rejects 0, which is the cleared state.
			if(selectSlot < 1 || selectSlot > weaponSlots.Count)
			{
				return;
			}
			
			#region Выключаем все оружия
			// The owner hides only first-person models, and remote copies hide only third-person
			// ones. model2 stays null until it is first created, hence the null test.
			for(int i = 0, c = weapons.Count; i < c; i++)
			{
				if(photonView.isMine)
				{
					if(weapons[i].model.activeSelf)
					{
						weapons[i].model.SetActive(false);
					}
				}
				else
				{
					if(weapons[i].model2 && weapons[i].model2.activeSelf)
					{
						weapons[i].model2.SetActive(false);
					}
					
				}
			}
			#endregion
			
			#region Включаем выбранное оружие
			for(int i = 0, c = weapons.Count; i < c; i++)
			{
				// selectSlot - 1 turns the 1-based slot into a list index; the slot's weapon view
				// picks the entry.
				if(weapons[i].view == weaponSlots[selectSlot - 1].weapon)
				{
					if(photonView.isMine)
					{
						weapons[i].model.SetActive(true);
						weapons[i].script.SetData(weaponSlots[selectSlot - 1]);
					}
					else
					{
						playerController.playerSkin.state = weapons[i].animState;
						
						if(weapons[i].model2 == null)
						{
							// Created once per weapon and kept. It is then parented and given a
							// zero local transform, so the position passed to Instantiate is
							// overwritten and the model sits at the origin of model2Parent.
							weapons[i].model2 = Instantiate(weapons[i].model2Prefab, weapons[i].model2Parent.localPosition, Quaternion.identity) as GameObject;
							Transform t = weapons[i].model2.transform;
							t.parent = weapons[i].model2Parent;
							t.localPosition = Vector3.zero;
							t.localRotation = Quaternion.identity;
							t.localScale = Vector3.one;
							
							weapons[i].script2 = t.GetComponent<WeaponModelsSystem>();
						}
						
						weapons[i].model2.SetActive(true);
						// Applies the slot's elements to the third-person model.
						weapons[i].script2.SetWeapon(weaponSlots[selectSlot - 1].elements);
					}
				}
			}
			#endregion
		}
	}
	
	[RPC]
	void PhotonSelectWeapon(int n)
	{
		selectSlot = n;
		SelectWeapon();
	}
	#endregion
	#region LoadWeapon
	/// <summary>
	/// Replaces the local slots with the RoundSystem list. sendData sends one RPC per slot, and
	/// receivers append each one in PhotonLoadWeapons rather than replacing their list.
	/// </summary>
	void LoadWeapons(bool sendData)
	{
		weaponSlots = RoundSystem.GetWeapons();
		
		if(sendData)
		{
			for(int i = 0, c = weaponSlots.Count; i < c; i++)
			{
				photonView.RPC("PhotonLoadWeapons", PhotonTargets.Others, WeaponData.ToZip(weaponSlots[i]));
			}
		}
		
		// Always starts on the first slot.
		selectSlot = 1;
		SelectWeapon();
	}
	
	[RPC]
	void PhotonLoadWeapons(string text)
	{
		// Appends and never replaces, so the order of arrival decides the slot numbers.
		weaponSlots.Add(WeaponData.ZipToWData(text));
	}
	#endregion	
	#region OnPhotonPlayerConnected
	/// <summary>
	/// Photon callback for a player who joins; it is also reached through PhotonGetLoadWeapon. Only
	/// the owner answers, sending its slots to that one player.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		if(photonView.isMine)
		{
			for(int i = 0, c = weaponSlots.Count; i < c; i++)
			{
				photonView.RPC("PhotonLoadWeapons", player, WeaponData.ToZip(weaponSlots[i]));
			}
			
			// The half-second delay lets the slot RPCs go out before the selection that depends on
			// them.
			qTimer.In(0.5f, delegate()
			{
				photonView.RPC("PhotonSelectWeapon", player, selectSlot);
			});
		}
	}
	#endregion
	#region GetLoadWeapon
	void GetLoadWeapon()
	{
		// Sent only to the owner, which then handles the requester as if it had just connected.
		photonView.RPC("PhotonGetLoadWeapon", photonView.owner);
	}
	
	[RPC]
	void PhotonGetLoadWeapon(PhotonMessageInfo info)
	{
		OnPhotonPlayerConnected(info.sender);
	}
	#endregion
	#region WeaponSlotClear
	public void WeaponSlotClear()
	{
		// Clears the slots on every client, this one included.
		photonView.RPC("PhotonWeaponSlotClear", PhotonTargets.All);
	}

	[RPC]
	void PhotonWeaponSlotClear()
	{
		selectSlot = 0;
		weaponSlots.Clear();
	}
	#endregion
	#region StartGameTDM
	/// <summary>
	/// Registered in Start for the owner only. Reloads the slots without sending them, then refills
	/// each slot's ammo to startAmmo.
	/// </summary>
	void StartGameTDM()
	{
		LoadWeapons(false);
		
		for(int i = 0, a = weaponSlots.Count; i < a; i++)
		{
			weaponSlots[i].ammo = weaponSlots[i].startAmmo;
		}
	}
	#endregion

	#region Class / Struct
	/// <summary>
	/// Pairs a weapon view with its first-person model and shooter, used by the owner, and its
	/// third-person prefab and instance, used by remote copies.
	/// </summary>
	[Serializable()]
	public class WeaponClass
	{
		public WeaponData.WView view;
		
		[HeaderAttribute("FPS")]
		public GameObject model;
		public qWeaponShooter script;
		
		[HeaderAttribute("TPS")]
		public GameObject model2;
		public GameObject model2Prefab;
		public Transform model2Parent;
		public WeaponModelsSystem script2;
		public PlayerSkin.AnimState animState;
	}
	#endregion
}
