/*
 * Keeps named weapon poses, each with position and rotation offsets and easing speeds, and copies
 * the chosen pose into qWeapon, which then eases toward it. A "Default" state is built in Awake
 * from qWeapon's starting values and re-applied on every enable. States can also be chosen by name
 * through the "qWeaponState" event or by direct calls, as the shooter does during reload.
 */
using UnityEngine;
using System.Collections.Generic;

public class qWeaponState : MonoBehaviour {
  [System.Serializable]
  public class WeaponClass {
    public string name;
    
    [Header("Position")]
    public Vector3 weaponPosition;
    public float speedPosition = 5;

    [Header("Rotation")]
    public Vector3 weaponRotation;
    public float speedRotation = 5;
  }

  private qWeapon weapon;
  public List<WeaponClass> states = new List<WeaponClass>();

  private void Awake() {
    EventSystem.AddEventListener("qWeaponState", OnSelectState);
    weapon = GetComponent<qWeapon>();
    // Must run after GetComponent because it reads qWeapon's fields. The built-in Default is
    // appended after any inspector-defined states.
    OnAddDefaultState();
  }

  private void OnEnable() {
    OnSelectState("Default");
  }

  public void OnSelectState(object e) {
    OnSelectState((string)e);
  }

  public void OnSelectState(string stateName) {
    for(int i = 0; i < states.Count; i++) {
      // There is no break, so every state with a matching name is applied in list order and the
      // last match wins. A built-in Default therefore overrides an inspector state with the same
      // name. An unknown name leaves the weapon unchanged.
      if (stateName == states[i].name) OnSetState(states[i]);
    }
  }

  private void OnAddDefaultState() {
    WeaponClass w = new WeaponClass();
    w.name = "Default";
    w.weaponPosition = weapon.weaponPosition;
    w.speedPosition = weapon.speedPosition;
    w.weaponRotation = weapon.weaponRotation;
    w.speedRotation = weapon.speedRotation;
    states.Add(w);
  }

  private void OnSetState(WeaponClass w) {
    weapon.weaponPosition = w.weaponPosition;
    weapon.speedPosition = w.speedPosition;
    weapon.weaponRotation = w.weaponRotation;
    weapon.speedRotation = w.speedRotation;
  }
}
