/*
 * A floating virtual joystick that writes "Horizontal" and "Vertical" into qInput. A touch that
 * begins in the lower-left quarter of the screen places the Joy base there, and dragging moves
 * Stick. Stick is kept within MaxDistance of Joy in world space. The offset is multiplied by
 * 1/MaxDistance, so each axis lies between -1 and 1. Only one finger (MoveId) drives the joystick
 * at a time. In the editor, SimulateTouch lets the mouse drive it instead.
 */
using System;
using UnityEngine;

public class qInputJoystick : MonoBehaviour
{	
	public Camera NGUICamera;
	public bool SimulateTouch = false;
	public Vector2 JoystickValue = new Vector2(0,0);
	public GameObject Joy, Stick;
	private bool Moved = false;
	public Rect JoystickMotionArea;
	public float MaxDistance = 0.3f;
	
	/// <summary>
	/// Recomputed in Start; for example, a MaxDistance of 0.3 gives about 3.33.
	/// </summary>
	private float PositionMultiplier 	= 3.33f;
	private int MoveId = -1;

	#region Start / OnDisable
	void Start()
	{
		PositionMultiplier = 1 / MaxDistance;
		// Overwrites any value set in the Inspector. Screen positions have their origin at the
		// bottom left, so this covers the lower-left quarter.
		JoystickMotionArea = new Rect(0, 0,  Screen.width / 2,  Screen.height / 2);
		
		// Mouse simulation is forced off outside the Windows and macOS editors.
		if(Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
		{
			SimulateTouch = false;
		}
		
		OnFade(false);
	}
	
	/// <summary>
	/// Zeroes both axes so that disabling the joystick stops movement.
	/// </summary>
	void OnDisable()
	{
		OnFade(false);

		Moved = false;
		MoveId = -1;
		JoystickValue = Vector2.zero;

		qInput.SetAxis("Horizontal", JoystickValue.x);
		qInput.SetAxis("Vertical", JoystickValue.y);
	}
	#endregion
	#region Update
	void Update()
	{
		if(SimulateTouch)
		{
			InputMouse();
		}
		else
		{
			InputTouch();
		}
	}
	#endregion
	#region OnFade
	void OnFade(bool active)
	{
		Joy.SetActive(active);
		Stick.SetActive(active);
	}
	#endregion
	#region InputTouch
	void InputTouch()
	{
		InputDynamicJoystick();
	}
	#endregion
	#region InputDynamicJoystick
	void InputDynamicJoystick()
	{				
		int l = Input.touchCount;
		
		for(int i = 0; i < l ; i++)
		{
			Touch T = Input.GetTouch(i);
			
			// A new touch inside the area takes over MoveId, even if another finger was driving.
			if(T.phase == TouchPhase.Began && JoystickMotionArea.Contains(T.position))
			{
				MoveId = T.fingerId;
				
				if(Moved == false)
				{
					Moved = true;
				}
					
				Vector2 pos = T.position;
				// Converts pixels to viewport values from 0 to 1 for ViewportToWorldPoint; z
				// becomes 0.
				pos.x = Mathf.Clamp01(pos.x / Screen.width);
				pos.y = Mathf.Clamp01(pos.y / Screen.height);
					
				Joy.transform.position = NGUICamera.ViewportToWorldPoint(pos);
				Stick.transform.position = NGUICamera.ViewportToWorldPoint(pos);
					
					OnFade(true);
			}
			
			if(T.phase == TouchPhase.Stationary || T.phase == TouchPhase.Moved)
			{
				if(MoveId == T.fingerId)
				{
					Vector3 pos = T.position;
					pos.x = Mathf.Clamp01(pos.x / Screen.width);
					pos.y = Mathf.Clamp01(pos.y / Screen.height);
					
					Stick.transform.position = NGUICamera.ViewportToWorldPoint(pos);
					
					// Example: with MaxDistance 0.3, a Stick 0.6 to the right of Joy is pulled
					// back to 0.3, giving a horizontal value of about 0.3 × 3.33 = 1.
					Stick.transform.position = Clamp(Joy.transform.position, Stick.transform.position);
					JoystickValue = (Stick.transform.position - Joy.transform.position) * PositionMultiplier;
					
					qInput.SetAxis("Horizontal", JoystickValue.x);
					qInput.SetAxis("Vertical", JoystickValue.y);
				}
			}
			
			if(T.phase == TouchPhase.Ended || T.phase == TouchPhase.Canceled)
			{
				if(MoveId == T.fingerId)
				{
					Moved = false;
					JoystickValue = Vector2.zero;
					
					MoveId = -1;
					
					OnFade(false);
					
					qInput.SetAxis("Horizontal", JoystickValue.x);
					qInput.SetAxis("Vertical", JoystickValue.y);
				}
			}
		}
	}
	#endregion
	#region InputMouse
	void InputMouse()
	{
		// The base is placed on the press. Stick follows in the held-button branch below during
		// the same frame.
		if(JoystickMotionArea.Contains(Input.mousePosition) && Input.GetMouseButtonDown(0))
		{
			if(Moved == false)
			{
				Moved = true;
			}
				
			Vector3 pos = Input.mousePosition;
			pos.x = Mathf.Clamp01(pos.x / Screen.width);
			pos.y = Mathf.Clamp01(pos.y / Screen.height);
				
			Joy.transform.position = NGUICamera.ViewportToWorldPoint(pos);
			OnFade(true);
		}
				
		if(Moved && Input.GetMouseButton(0))
		{
			Vector3 pos = Input.mousePosition;
			pos.x = Mathf.Clamp01(pos.x / Screen.width);
			pos.y = Mathf.Clamp01(pos.y / Screen.height);
				
			Stick.transform.position = NGUICamera.ViewportToWorldPoint(pos);
				
			Stick.transform.position = Clamp(Joy.transform.position, Stick.transform.position);
			JoystickValue = (Stick.transform.position - Joy.transform.position) * PositionMultiplier ;
				
			qInput.SetAxis("Horizontal", JoystickValue.x);
			qInput.SetAxis("Vertical", JoystickValue.y); 
		}
			
		// Releasing the button anywhere resets the joystick, regardless of where the press began.
		if (Input.GetMouseButtonUp(0))
		{
			Moved = false;
			JoystickValue = Vector2.zero;
				
			OnFade(false);
				
			qInput.SetAxis("Horizontal", JoystickValue.x);
			qInput.SetAxis("Vertical", JoystickValue.y);
		}
	}
	#endregion
	#region Clamp
	/// <summary>
	/// Returns point unchanged when it lies within MaxDistance of center. Otherwise it returns the
	/// point at that distance in the same direction: a point 0.5 away, with a limit of 0.3, moves
	/// to 0.3.
	/// </summary>
	Vector3 Clamp(Vector3 center, Vector3 point)
	{
		if(Vector3.Distance(center, point) > MaxDistance)
		{
			Vector3 a = point - center;
			a.Normalize();
			return (a * MaxDistance) + center;
		}
		
		return point;
	}
	#endregion
}
