/*
 * Moves a CharacterController from named input axes each frame. On the ground, horizontal velocity
 * is set directly from input times speed, and Jump sets the vertical speed. In the air, input is
 * added gradually under a speed limit. Gravity and the move step run every frame even when
 * movement is disabled. On landing it dispatches "qPlayerGrounded" with the fall speed, which the
 * camera and weapon use.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class qController : MonoBehaviour {
  [HideInInspector]
  public bool isGrounded;
  private bool isJump;
  [HideInInspector]
  public CharacterController controller;

  private Transform mTransform;

  public ObscuredFloat speed       = 6f;
  public ObscuredFloat airSpeed    = 0.25f;
  public ObscuredFloat jumpSpeed   = 8f;
  public ObscuredFloat gravity     = 20f;

  [HideInInspector]
  public Vector3 moveDirection     = Vector3.zero;
  [HideInInspector]
  public bool isMove = true;

  private void Awake() {
    mTransform = transform;
    controller = GetComponent<CharacterController>();
  }

  void OnEnable () {
    moveDirection = Vector3.zero;
  }

  private void Update() {
    isGrounded = controller.isGrounded;

    if (isMove == true) {
      if(isGrounded) {
        if(isJump == true) {
          // isJump records that the player was airborne. -moveDirection.y is the positive downward
          // speed at impact.
          EventSystem.Dispatch("qPlayerGrounded", -moveDirection.y);
          isJump = false;
        }

        moveDirection = new Vector3(qInput.GetAxis("Horizontal"), 0, qInput.GetAxis("Vertical")) * speed;
        moveDirection = mTransform.TransformDirection(moveDirection);

        if (qInput.GetKeyDown("Jump")) moveDirection.y = jumpSpeed;
      } else {
        if(isJump == false) isJump = true;
        Vector3 moveAir = new Vector3(qInput.GetAxis("Horizontal"), 0, qInput.GetAxis("Vertical")) * airSpeed * speed;
        moveAir = mTransform.TransformDirection(moveAir);
        Vector3 c = moveAir;
        c.x += moveDirection.x;
        c.z += moveDirection.z;

        // Air input is added only while half the squared horizontal speed, including the new
        // input, stays below speed. With speed 6 this means below about 3.46 units per second, so
        // a full-speed running jump gets no extra air input.
        if(c.sqrMagnitude / 2 < speed) moveDirection += moveAir;
      }
    }

    moveDirection.y -= gravity * Time.deltaTime;
    controller.Move(moveDirection * Time.deltaTime);
  }

  public void SetMove(bool active) {
    isMove = active;
    // Clearing moveDirection stops momentum, though gravity still accumulates on later frames.
    if(isMove == false) moveDirection = Vector3.zero;
  }
}
