/*
 * Turns a drag inside a screen zone into look axes in qInput, "Mouse X" and "Mouse Y" by default.
 * The zone is given in percent of screen size and measured from the top left, so touch y is
 * flipped before the test. While the finger that started the drag is held, each frame's touch
 * delta, scaled by Time.deltaTime and by dpi/100, is written to the axes. Release or disabling
 * writes zero.
 */
using System;
using UnityEngine;

public class qInputRotation : MonoBehaviour
{
	public string axisNameX = "Mouse X";
	public string axisNameY = "Mouse Y";
	/// <summary>
	/// The defaults (x 50, width 50, y 0, height 100) cover the right half of the screen.
	/// </summary>
	public ZoneClass zoneSettings = new ZoneClass();
	public bool remoteTest = false;
	public bool isDebug = false;

	Rect touchZone;
	int touchID = -1;
	bool isDrag = false;
	float dpi;
	Vector2 _value;
	Vector3 touchLast;

	void Start()
	{
		touchZone = CreateRect(zoneSettings);
		// For example, 320 dpi gives 3.2.
		dpi = Screen.dpi / 100;
		
		// Проверка dpi == 0 (на Windows Phone)
		if(dpi == 0)
		{
			dpi = 1.6f;
		}
	}
	
	void OnDisable()
	{
		qInput.SetAxis(axisNameX, 0);
		qInput.SetAxis(axisNameY, 0);
	}
	
	void Update()
	{
		InputTouch();
	}
	
	void InputTouch()
	{
		int l = Input.touchCount;
		
		for(int i = 0; i < l ; i++)
		{
			Touch t = Input.GetTouch(i);
			
			if(t.phase == TouchPhase.Began)
			{
				// Flips y from the touch's bottom-left origin to the zone's top-left origin. On a
				// screen 1000 high, a touch at y 900 is tested as 100.
				if(touchZone.Contains(new Vector3(t.position.x, Screen.height - t.position.y, 0)))
				{
					isDrag = true;
					touchID = t.fingerId;
				}
			}
			
			if(t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
			{
				if(touchID == t.fingerId && isDrag)
				{
					// Example: a delta of (10, 0) at a deltaTime of 0.016 and a dpi of 3.2 gives
					// an x value of 0.512.
					_value = t.deltaPosition * Time.deltaTime * dpi;
					qInput.SetAxis(axisNameX, _value.x);
					qInput.SetAxis(axisNameY, _value.y);
				}
			}
			
			if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				if(touchID == t.fingerId && isDrag)
				{
					// -1 для сброса последнего ID
					touchID = -1;
					isDrag = false;
					_value = Vector2.zero;
					qInput.SetAxis(axisNameX, _value.x);
					qInput.SetAxis(axisNameY, _value.y);
				}
			}
		}
	}
	
	/// <summary>
	/// Mouse version of the drag. touchID 1 marks a mouse drag, and touchLast stores the previous
	/// position because the mouse reports no delta.
	/// </summary>
	void InputMouse()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(touchZone.Contains(new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0)))
			{
				isDrag = true;
				touchID = 1;
				touchLast = Input.mousePosition;
			}
		}
		
		if(Input.GetMouseButton(0) && touchID == 1 && isDrag)
		{
			Vector3 delta = Input.mousePosition - touchLast;
			_value = delta * Time.deltaTime * dpi;
			touchLast = Input.mousePosition;
			qInput.SetAxis(axisNameX, _value.x);
			qInput.SetAxis(axisNameY, _value.y);
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			if(touchID == 1 && isDrag)
			{
				touchID = -1;
				isDrag = false;
				_value = Vector2.zero;
				qInput.SetAxis(axisNameX, _value.x);
				qInput.SetAxis(axisNameY, _value.y);
			}
		}
	}
	
	/// <summary>
	/// Converts percent to pixels; on a screen 1920 wide, an x of 50 becomes 960.
	/// </summary>
	Rect CreateRect(ZoneClass w)
	{
		float x = Screen.width * w.x / 100f;
		float y = Screen.height * w.y / 100f;
		float width = Screen.width * w.width / 100f;
		float height = Screen.height * w.height / 100f;
		
		return new Rect(x, y, width, height);
	}

	[Serializable]
	public class ZoneClass
	{
		public int y;
		public int height = 100;
		public int width = 50;
		public int x = 50;
	}
}
