/*
 * Runs a spectator orbit camera. While it is enabled, each "Fire" press looks up the objects
 * tagged "SpectateCamera" again and steps to the next one. Each LateUpdate orbits the camera
 * around the current target from mouse input, and a sphere cast pulls the camera closer when
 * something lies between it and the target. Awake stores the instance that the static SetActive
 * reaches. SetActive spawns the camera prefab on first use, creates a spare target object, and
 * switches the camera on or off, parking it on that spare target at the given position.
 */
using UnityEngine;

public class SpectateCamera : MonoBehaviour
{
	public GameObject[] players;
	public int selectPlayer;
	private Transform defaultTarget;

	public bool activeOrbit;

	public Transform target;
	private Transform mTransform;
	private static SpectateCamera instance;

	private float x;
	private float y;
	private float distance = 5.0f;

	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;

	public float yMinLimit = -20.0f;
	public float yMaxLimit = 80.0f;

	public float distanceMin = .5f;
	public float distanceMax = 15f;
	
	public bool cameraCollision = true;
	public float collisionRadius = 0.25f;

	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		mTransform = transform;
		Vector3 angles = mTransform.eulerAngles;
		x = angles.y;
		y = angles.x;
	}

	void OnEnable()
	{
		qInput.AddEventListener("Fire", qInput.PressList.PressDown, UpdatePlayers);
		activeOrbit = true;
		// The index restarts at 0, so the first press moves to index 1 when at least two tagged
		// objects exist, or stays at 0 when there is only one.
		selectPlayer = 0;
	}

	void OnDisable()
	{
		activeOrbit = false;
		selectPlayer = 0;
	}

	void UpdatePlayers()
	{
		if(activeOrbit)
		{
			// The tag search runs again on every press, so objects added or removed since the last
			// press are picked up. The index wraps past the end: with 3 found, 2 goes to 3 and
			// then back to 0.
			players = GameObject.FindGameObjectsWithTag("SpectateCamera");
			
			if(players.Length > 0)
			{
				selectPlayer++;
				
				if(selectPlayer > (players.Length - 1))
				{
					selectPlayer = 0;
				}
				
				target = players[selectPlayer].transform;
			}
			else
			{
				target = defaultTarget;
			}
		}
	}

	void LateUpdate()
	{
		if (activeOrbit && target)
		{
			// Distance is reset to the maximum every frame, so the camera moves back out as soon
			// as nothing blocks it.
			distance = distanceMax;
			
			// Horizontal speed is multiplied by distance and vertical speed is not. The 0.02
			// factor scales both.
			x += qInput.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
			y -= qInput.GetAxis("Mouse Y") * ySpeed * 0.02f;

			y = ClampAngle(y, yMinLimit, yMaxLimit);

			Quaternion rotation = Quaternion.Euler(y, x, 0);
			
			if(cameraCollision)
			{
				// The cast direction uses the camera position from the last frame, not the
				// rotation just computed.
				Vector3 targetToCameraDir = mTransform.position - target.position;
				Ray checkRay = new Ray(target.position, targetToCameraDir.normalized);
				RaycastHit hit;
				
				if(Physics.SphereCast(checkRay.origin,collisionRadius, checkRay.direction, out hit, distance))
				{
					distance = hit.distance;
					// A close hit is raised to the minimum, for example a hit at 0.2 with
					// distanceMin 0.5 gives 0.5.
					distance = Mathf.Clamp(distance, distanceMin, distanceMax);
				}
			}
			
			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			// Rotating (0, 0, -distance) places the camera behind the target along its viewing
			// direction, so it faces the target.
			Vector3 position = rotation * negDistance + target.position;
			
			mTransform.rotation = rotation;
			mTransform.position = position;
		}
	}

	/// <summary>
	/// Wraps by one full turn only when the angle is past ±360, then clamps. For example, 370
	/// becomes 10 and stays 10 within -20..80, and -400 becomes -40 and is clamped to -20.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}

    #region SetActive
    public static void SetActive(bool active, Vector3 pos)
    {
        if (instance == null)
        {
            // Relies on the spawned prefab's Awake setting instance during Instantiate. The
            // returned object is not kept.
            Instantiate(Resources.Load("Player/SpectateCamera"), Vector3.zero, Quaternion.identity);
            GameObject targetGameObject = new GameObject("SpectateTarget");
            instance.defaultTarget = targetGameObject.transform;
        }

        instance.gameObject.SetActive(active);
        
        if (active)
        {
            // The spare target is moved only when the camera is switched on.
            instance.defaultTarget.position = pos;
            instance.target = instance.defaultTarget;
        }
    }
    #endregion
}
