/*
 * Handles firing and reloading for the carried weapon. data.ammo is the magazine and maxAmmo is
 * the reserve. While Fire is held and no reload is running, Update calls Fire, which is gated by
 * isFire until WaitFire resets it after data.rate seconds. Each shot spends a round, kicks the
 * weapon and camera, and raycasts from screen centre with spread supplied by UIAim, sending Damage
 * to enemy-team or NoTeam targets. OnDisable stops any running reload or fire delay.
 */
using UnityEngine;
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;

public class qWeaponShooter : MonoBehaviour {
  public WeaponData.WView weapon;

  [Header("Force")]
  public Vector3 fireForce;
  public Vector3 fireTorque;
  public Vector3 emptyAmmoForce;
  public Vector3 emptyAmmoTorque;

  [Header("Data")]
  public WeaponData.WData data;
  public ObscuredInt maxAmmo = 60;
  
  [Header("Sounds")]
  public WeaponSounds weaponSound;

  [Header("Others")]
  public WeaponModelsSystem weaponModels;
  public GameObject weaponPrefab;
  public Transform weaponParent;
  public PlayerController playerController;
  public MeshAtlas[] handSkins;

  [Header("Weapon Settings")]
  public int maxBullet  = 1;
  public int distance   = 250;

  public float pitchReload = 1f;

  private bool isReloading;
  private bool activeWeapon;
  private qWeapon weaponScript;
  private qWeaponState weaponState;

  private PlayerController.TeamList teamHand = PlayerController.TeamList.BlueTeam;

  /// <summary>
  /// Spawns the models only when none are assigned, and puts every model on the weapon layer.
  /// </summary>
  private void Awake() {
    if (weaponModels == null) {
      GameObject g = Instantiate(weaponPrefab, weaponParent.localPosition, Quaternion.identity) as GameObject;
      Transform t = g.transform;
      t.parent = weaponParent;
      t.localPosition = Vector3.zero;
      t.localRotation = Quaternion.identity;
      t.localScale = Vector3.one;
      weaponModels = g.GetComponent<WeaponModelsSystem>();

      for (int i = 0; i < weaponModels.elements.Count; i++) {
        for(int x = 0 ; x < weaponModels.elements[i].models.Length; x++) {
          weaponModels.elements[i].models[x].layer = LayerSystem.weapon;
        }
      }
    }
  }

  private void Start() {
    weaponScript = GetComponent<qWeapon>();
    weaponState = GetComponent<qWeaponState>();

    EventSystem.AddEventListener("StartGameTDM", StartGameTDM);
    EventSystem.AddEventListener("ActivePlayer", SetActiveFire);
  }

  private void OnEnable() {
    qInput.AddEventListener("Fire", qInput.PressList.PressDown, ClickFire);
    qInput.AddEventListener("Reload", qInput.PressList.PressDown, ClickReload);
    activeWeapon = true;

    SetHandSkin();
  }

  /// <summary>
  /// Set by the "ActivePlayer" event. While false, Update, ClickFire and ClickReload ignore input.
  /// </summary>
  bool activeFire = true;
  private void SetActiveFire(object b) {
    activeFire = (bool)b;
  }

  /// <summary>
  /// Reskins the hands only when the team differs from teamHand, which starts as Blue, so Blue
  /// players keep the default skin until they have been on another team.
  /// </summary>
  private void SetHandSkin() {
    if(teamHand != playerController.team) {
      teamHand = playerController.team;
      string teamName = "Blue";

      if(playerController.team == PlayerController.TeamList.RedTeam)
        teamName = "Red";

      for(int i=0; i<handSkins.Length; i++) {
        handSkins[i].mSpriteName = teamName + "0";
        handSkins[i].UpdateMeshTextures();
      }
    }
  }

  private void Update() {
    if(activeFire == false) {
      return;
    }

    if (qInput.GetKey("Fire")) {
      if (!isReloading) {
        Fire();
      }
    }
  }

  void ClickFire() {
    if(activeFire) {
      // A press with both magazine and reserve empty gives the dry-fire kick and sound. Normal
      // shots come from Update, not from here.
      if(maxAmmo == 0) if(data.ammo == 0) EmptyAmmo();
    }
  }

  void ClickReload() {
    if (activeFire) StartCoroutine("Reload");
  }
  
  private void OnDisable() {
    activeWeapon = false;
    
    if(isReloading == true) {
      StopCoroutine("Reload");
      isReloading = false;
      UIAim.StopReload();
    }
    // isFire false means a WaitFire delay is pending. Stopping it without resetting the flag would
    // leave the weapon unable to fire after it is re-enabled.
    if(isFire == false) {
      isFire = true;
      StopCoroutine("WaitFire");
    }
  }

  /// <summary>
  /// True when the next shot is allowed, and false between a shot and the end of WaitFire.
  /// </summary>
  bool isFire = true;
  private void Fire() {
    if (data.ammo > 0) {
      if (isFire == true) {
        weaponScript.AddForce(fireForce);
        weaponScript.AddForceRotation(fireTorque);

        isFire = false;
        StartCoroutine("WaitFire");
        data.ammo -= 1;
        UIMenu.instance.UpdateWeaponAmmo(data.ammo, maxAmmo);
        weaponSound.Play(Random.Range(1f, 1.5f), WeaponSounds.SelectSoundList.Fire);

        if(data.recoil != 0) weaponScript.cameraController.AddForceRotation(data.recoil);

        Vector2 accuracy = UIAim.instance.Fire(data.accuracy);

        // Spread offsets the viewport centre uniformly by up to the returned accuracy on each
        // axis. An accuracy of (0.02, 0.02) aims within 0.48 to 0.52.
        Ray ray = weaponScript.cameraController.camera.ViewportPointToRay(new Vector3(0.5f + Random.Range(-accuracy.x, accuracy.x), 0.5f + Random.Range(-accuracy.y, accuracy.y), 0));
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, distance)) {
          // Editor-only marker sphere at the hit point, set as a trigger so it does not collide,
          // and destroyed after 5 seconds.
          if(Application.isEditor) {
            GameObject g = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            g.transform.localScale = Vector3.one * 0.15f;
            g.transform.position = hit.point;
            g.collider.isTrigger = true;
            Destroy(g, 5);
          }

          if (GetHitPlayer(hit)) {
            // DontRequireReceiver lets hits on objects without a Damage handler pass silently.
            hit.transform.SendMessage("Damage", (int)data.damage, SendMessageOptions.DontRequireReceiver);
            UIAim.HitTarget();
          }
        }
      }
    } else {
      // An empty magazine with reserve left starts a reload. Reload's own guard makes repeated
      // starts exit at once while one is running.
      if(maxAmmo > 0) StartCoroutine("Reload");
    }
  }

  private void EmptyAmmo() {
    weaponScript.AddForce(emptyAmmoForce);
    weaponScript.AddForceRotation(emptyAmmoTorque);

    weaponSound.Play(1, WeaponSounds.SelectSoundList.EmptyAmmo);
  }

  private IEnumerator WaitFire() {
    yield return new WaitForSeconds(data.rate);
    isFire = true;
  }

  private IEnumerator Reload() {
    // Skips when already reloading, when the magazine is full, or when the reserve is empty.
    if(isReloading == false && data.ammo != data.startAmmo && maxAmmo != 0) {
      isReloading = true;
      weaponState.OnSelectState("Reload");
      // Pitch is 1 + 0.5/reload, so a 1-second reload plays at 1.5 and a 2-second reload at 1.25.
      weaponSound.Play(1f + 1.5f / data.reload / 3f, WeaponSounds.SelectSoundList.Reload);

      UIAim.Reload(data.reload);

      yield return new WaitForSeconds(data.reload);

      weaponState.OnSelectState("Default");

      // Ammo is refilled only after the weapon has had 0.2 seconds to ease back toward its default
      // pose.
      yield return new WaitForSeconds(0.2f);
      if(maxAmmo > data.startAmmo) {
        // With startAmmo 30, ammo 10 and reserve 60, the reserve drops to 40 and the magazine
        // becomes 30.
        maxAmmo -= (data.startAmmo - data.ammo);
        data.ammo = data.startAmmo;
      } else {
        // With startAmmo 30, ammo 10 and reserve 15, the magazine becomes 25 and the reserve
        // computes to -5, which is clamped to 0.
        int ammoBefore = data.ammo;
        data.ammo += maxAmmo;
        data.ammo = Mathf.Min(data.startAmmo, data.ammo);
        maxAmmo -= (data.startAmmo - ammoBefore);
        maxAmmo = Mathf.Max(0, maxAmmo);
      }

      isReloading = false;
      UIMenu.instance.UpdateWeaponAmmo(data.ammo, maxAmmo);
    }
  }

  public void SetData(WeaponData.WData w) {
    data = w;
    // data.sound is used as a 1-based index.
    weaponSound.SetWeaponSounds(data.weapon, data.sound - 1);
    UIMenu.instance.UpdateWeaponAmmo(w.ammo, maxAmmo);
    UIMenu.instance.UpdateWeaponName(w.name);
    weaponModels.SetWeapon(w.elements);
    UIMenu.instance.ShowWeaponData(w);
  }

  /// <summary>
  /// Returns true for the opposing team's tag or NoTeam, and false for the player's own team and
  /// any other tag.
  /// </summary>
  private bool GetHitPlayer(RaycastHit hit) {
    string t = hit.transform.tag;

    if (t == "RedTeam") {
      if (playerController.team == PlayerController.TeamList.BlueTeam)
        return true;
      else
        return false;

    } else if (t == "BlueTeam") {
      if (playerController.team == PlayerController.TeamList.RedTeam)
        return true;
      else 
        return false;

    } else if (t == "NoTeam") {
      return true;
    }
    return false;
  }

  private void StartGameTDM() {
    // The reserve is reset for team deathmatch, and the ammo display is refreshed only while this
    // weapon is enabled.
    maxAmmo = WeaponsGame.GetMaxAmmo(weapon);

    if(activeWeapon) UIMenu.instance.UpdateWeaponAmmo(data.ammo, maxAmmo);
  }
}
