/*
 * Animates a view-model weapon by easing its local position and rotation toward targets that
 * spring back to configured offsets from the pose recorded in Awake. Shooter and state scripts
 * change the rest offsets and speeds or push impulses through AddForce and AddForceRotation.
 * Speed-scaled bob while grounded and a downward dip on hard landings are added as impulses the
 * same way.
 */
using UnityEngine;

public class qWeapon : MonoBehaviour {
  [Header("Position")]
  public Vector3 weaponPosition;
  public Vector3 awakeWeaponPosition;
  private Vector3 startWeaponPosition;
  
  [Header("Rotation")]
  public Vector3 weaponRotation;
  private Vector3 startWeaponRotation;

  [Header("Bob")]
  public Vector3 bobRate;
  public Vector3 bobAmplitude;
  public qCamera cameraController;
  public qController playerController;

  private Transform mTransform;
  private Vector3 targetPosition;
  private Vector3 targetRotation;

  public float speedPosition = 5;
  public float speedRotation = 5;
  public float bobSpeed      = 5;
  public float BobInputVelocityScale = 1f;
  public float BobMaxInputVelocity = 1000f;

  [Header("Others")]
  public float grounded      = 0.01f;

  private void Awake() {
    mTransform = transform;
    // The rest pose is the starting local pose plus the offset, captured once so later state
    // changes stay relative to the original placement.
    startWeaponPosition = mTransform.localPosition;
    targetPosition = weaponPosition + startWeaponPosition;

    startWeaponRotation = mTransform.localEulerAngles;
    targetRotation = weaponRotation + startWeaponRotation;

    EventSystem.AddEventListener("qPlayerGrounded", ControllerGrounded);
  }

  private void OnEnable() {
    // Each enable starts from awakeWeaponPosition, so the weapon slides in toward its rest
    // position.
    mTransform.localPosition = awakeWeaponPosition;
  }

  private void Update() {
    UpdateWeaponPosition();
    UpdateWeaponRotation();
    UpdateBob();
  }

  private void UpdateWeaponPosition() {
    mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, targetPosition, Time.deltaTime * speedPosition * 2);
    targetPosition = Vector3.Lerp(targetPosition, weaponPosition + startWeaponPosition, Time.deltaTime * speedPosition);
  }

  private void UpdateWeaponRotation() {
    // The rotation target is kept as an Euler vector so impulses add per axis, and it is converted
    // to a quaternion each frame for the shortest-path blend.
    mTransform.localRotation = Quaternion.Lerp(mTransform.localRotation, Quaternion.Euler(targetRotation), Time.deltaTime * speedRotation * 2);
    targetRotation = Vector3.Lerp(targetRotation, weaponRotation + startWeaponRotation, Time.deltaTime * speedRotation);
  }

  private void UpdateBob() {
    if (playerController.isGrounded) {
      // Same bob formula as the camera, but with no step detection.
      float speedBob = playerController.controller.velocity.sqrMagnitude * bobSpeed;
      speedBob = Mathf.Min(speedBob * BobInputVelocityScale, BobMaxInputVelocity);
      float amplitudeY = speedBob * (bobAmplitude.y * -0.0001f);
      float bobY = Mathf.Cos(Time.time * (bobRate.y * 10)) * amplitudeY;
      float amplitudeX = speedBob * (bobAmplitude.x * 0.0001f);
      float bobX = Mathf.Cos(Time.time * (bobRate.x * 10)) * amplitudeX;
      float amplitudeZ = speedBob * (bobAmplitude.z * 0.0001f);
      float bobZ = Mathf.Cos(Time.time * (bobRate.z * 10)) * amplitudeZ;
      AddForce(new Vector3(bobX, bobY, bobZ));
    }
  }

  public void AddForce(float x, float y, float z) {
    AddForce(new Vector3(x, y, z));
  }

  public void AddForce(Vector3 v) {
    targetPosition += v;
  }

  public void AddForceRotation(float x, float y, float z) {
    AddForceRotation(new Vector3(x, y, z));
  }

  public void AddForceRotation(Vector3 v) {
    targetRotation += v;
  }

  public void ControllerGrounded(object t) {
    if((float)t > 2) {
      // The landing dip is linear in fall speed with no cap. A fall speed of 10 with grounded 0.01
      // lowers the target by 0.1.
      targetPosition += new Vector3(0, -grounded, 0) * (float)t;
    }
  }
}
