/*
 * Drives a first-person camera that eases toward a spring-like target position and pitch offset,
 * adds speed-scaled head bob while the player is grounded, and applies mouse look split between
 * camera pitch and body yaw. Other scripts push the target through AddForce and AddForceRotation,
 * and each frame the camera moves part way to the target while the target relaxes back toward its
 * rest value. Landing impacts and option changes arrive through EventSystem listeners registered
 * in Start. Start also requires rootPlayer to carry a qController.
 */
using UnityEngine;

public class qCamera : MonoBehaviour {
  [Header("Bob")]
  public Vector3 bobRate;
  public Vector3 bobAmplitude;
  public float bobSpeed;
  public float BobInputVelocityScale = 1f;
  public float BobMaxInputVelocity = 1000f;

  public delegate void BobStepDelegate ();
  public BobStepDelegate BobStepCallback;
  bool m_BobWasElevating;
  float m_LastUpBob;
 
  [Header("Others")]
  public Transform rootPlayer;
  private qController playerController;

  [HideInInspector]
  public Transform mTransform;
  private Vector3 targetPosition;
  [HideInInspector]
  public float rotationX = 0f;
  [HideInInspector]
  public float rotationY = 0f;
  private float forceRotation = 0f;
  private float targetRotation = 0f;

  [Header("Mouse")]
  public Vector2 sensitivity     = new Vector2(5, 5);
  public Vector2 rotationLimit   = new Vector2(-90, 90);

  [Header("Position")]
  public Vector3 cameraPosition  = Vector3.up;
  public float speedPosition     = 5;

  [Header("Rotation")]
  public float speedRotation     = 5f;

  private void Awake() {
    mTransform = transform;
  }

  private void Start() {
    targetPosition = cameraPosition;
    playerController = rootPlayer.GetComponent<qController>();
    EventSystem.AddEventListener("qPlayerGrounded", ControllerGrounded);
    EventSystem.AddEventListener("UpdateOptions", UpdateOptions);
    UpdateOptions();
  }

  private void Update() {
    UpdateCameraPosition();
    UpdateBob();
    UpdateCameraRotation();
  }

  private void UpdateCameraPosition() {
    // Two-stage easing: the camera chases targetPosition at twice the speed while targetPosition
    // decays toward cameraPosition, so an impulse added to the target becomes a smooth dip and
    // return instead of a snap.
    mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, targetPosition, Time.deltaTime * speedPosition * 2);
    targetPosition = Vector3.Lerp(targetPosition, cameraPosition, Time.deltaTime * speedPosition);
  }

  private void UpdateCameraRotation() {
    forceRotation = Mathf.Lerp(forceRotation, targetRotation, Time.deltaTime * speedRotation * 2);
    // Same two-stage scheme for the pitch kick: forceRotation follows targetRotation, which decays
    // toward zero.
    targetRotation = Mathf.Lerp(targetRotation, 0, Time.deltaTime * speedRotation);
  }

  public void UpdateMouse(Vector2 m) {
    m.x *= sensitivity.x;
    m.y *= sensitivity.y;

    // rotationX is replaced on each call because it is applied as an increment to the body's yaw.
    // rotationY accumulates and is clamped to rotationLimit. forceRotation is added after the
    // clamp, so a kick can tilt the view past the limit.
    rotationX = m.x;
    rotationY -= m.y;
    rotationY = Mathf.Clamp(rotationY, rotationLimit.x, rotationLimit.y);

    mTransform.localEulerAngles = new Vector3(rotationY + forceRotation, 0, 0);
    rootPlayer.localEulerAngles += new Vector3(0, rotationX, 0);
  }

  private void UpdateBob() {
    if (playerController.isGrounded) {
      // Bob strength uses squared speed. For example, velocity 6 with bobSpeed 1 gives 36, which
      // is then scaled and capped. Each axis oscillates as a cosine at bobRate*10 radians per
      // second with amplitude speedBob*bobAmplitude*0.0001, with Y negated. The result is added to
      // targetPosition as an impulse every frame.
      float speedBob = playerController.controller.velocity.sqrMagnitude * bobSpeed;
      speedBob = Mathf.Min(speedBob * BobInputVelocityScale, BobMaxInputVelocity);
      float amplitudeY = speedBob * (bobAmplitude.y * -0.0001f);
      float bobY = Mathf.Cos(Time.time * (bobRate.y * 10)) * amplitudeY;
      float amplitudeX = speedBob * (bobAmplitude.x * 0.0001f);
      float bobX = Mathf.Cos(Time.time * (bobRate.x * 10)) * amplitudeX;
      float amplitudeZ = speedBob * (bobAmplitude.z * 0.0001f);
      float bobZ = Mathf.Cos(Time.time * (bobRate.z * 10)) * amplitudeZ;
      AddForce(new Vector3(bobX, bobY, bobZ));

      DetectBobStep(speedBob, bobY);
    }
  }

  void DetectBobStep (float speed, float upBob) {
    // The step callback fires once per bob cycle, on the frame the vertical bob turns from falling
    // to rising.
    bool isElevating = m_LastUpBob < upBob;
    m_LastUpBob = upBob;
    if (isElevating && !m_BobWasElevating)
      BobStepCallback();

    m_BobWasElevating = isElevating;
  }

  public void AddForce(float x, float y, float z) {
    AddForce(new Vector3(x, y, z));
  }

  public void AddForce(Vector3 v) {
    targetPosition += v;
  }

  public void AddForceRotation(float force) {
    targetRotation -= force;
  }

  public void AddForceRotation(float force, float camForce) {
    targetRotation -= force;
    rotationY -= camForce;
  }

  public void ControllerGrounded(object t) {
    // t is the downward speed at landing. Only falls faster than 2 dip the camera, by 0.2 per unit
    // of speed capped at -3.5. Speed 10 gives -2, and speed 20 gives -4, which is clamped to -3.5.
    if((float)t > 2) {
      Vector3 v = new Vector3(0, -0.2f, 0) * (float)t;
      v.y = Mathf.Max(-3.5f, v.y);
      targetPosition += v;
    }
  }

  private void UpdateOptions() {
    Vector2 senO = PlayerPrefsSystem.GetSensitivity();
    // Maps a stored sensitivity s to 12.5*(s+0.1), so 0 becomes 1.25 and 1 becomes 13.75.
    senO.x = 12.5f * (senO.x + 0.1f);
    senO.y = 12.5f * (senO.y + 0.1f);
    sensitivity = senO;
  }
}
