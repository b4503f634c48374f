/*
 * A virtual input layer that on-screen controls write into and game code reads in the style of
 * Unity's Input. Named keys and axes are created on first use and kept in lists on one
 * scene-persistent instance; every static call runs CreateObject first. Controls set pressed
 * through SetKey and clear it through SetKeyUp. Update turns each change of pressed into a
 * one-frame pressDown or pressUp flag and runs any registered callback. On platforms other than
 * Android, qInputSetDefault also runs on creation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class qInput : MonoBehaviour
{	
	/// <summary>
	/// Ensures the object is created only once; instance itself is set in Awake.
	/// </summary>
	static bool isCreateObject = false;
	static qInput instance;
	
	List<AxesClass> axes = new List<AxesClass>();
	List<InputClass> inputs = new List<InputClass>();
	
	#region Init
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void Update()
	{
		// pressing holds the state seen in the last Update. For example, after SetKey, the next
		// Update raises pressDown and the one after clears it. After SetKeyUp clears pressed, the
		// next Update raises pressUp.
		for(int i = 0, l = inputs.Count; i < l; i++)
		{
			// Both flags are cleared here every frame, so a flag set directly by SetKeyDown, or by
			// SetKeyUp on a new name, lasts only until the next Update.
			inputs[i].pressDown = false;
			inputs[i].pressUp = false;
			
			if(inputs[i].pressed)
			{
				if(inputs[i].pressing == false)
				{
					inputs[i].pressing = true;
					inputs[i].pressDown = true;
					
					if(inputs[i].pressDownCallback != null)
					{
						inputs[i].pressDownCallback();
					}
				}
			}
			else
			{
				if(inputs[i].pressing)
				{
					inputs[i].pressing = false;
					inputs[i].pressUp = true;
					
					if(inputs[i].pressUpCallback != null)
					{
						inputs[i].pressUpCallback();
					}
				}
			}
		}
	}
	#endregion
	#region CreateObject
	/// <summary>
	/// AddComponent runs Awake immediately, so instance is usable as soon as this returns.
	/// </summary>
	static void CreateObject()
	{
		if(isCreateObject == false)
		{
			GameObject g = new GameObject("qInput");
			g.AddComponent<qInput>();
			isCreateObject = true;
			
			if(Application.platform != RuntimePlatform.Android)
			{
				qInputSetDefault.SetDefault();
			}
		}
	}
	#endregion
	#region Find Name
	/// <summary>
	/// Linear search by name; returns -1 when the name is absent.
	/// </summary>
	int FindInput(string name)
	{
		for(int i = 0, c = inputs.Count; i < c; i++)
		{
			if(inputs[i].name == name)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	int FindAxes(string name)
	{
		for(int i = 0, c = axes.Count; i < c; i++)
		{
			if(axes[i].name == name)
			{
				return i;
			}
		}
		
		return -1;
	}
	#endregion
	#region Set
	/// <summary>
	/// Sets the one-frame flag directly and leaves pressed unchanged, so no callback runs.
	/// </summary>
	public static void SetKeyDown(string name)
	{		
		CreateObject();
		
		int id = instance.FindInput(name);
		
		if(id == -1)
		{
			InputClass i = new InputClass();
			i.name = name;
			i.pressDown = true;
			instance.inputs.Add(i);
		}
		else
		{
			instance.inputs[id].pressDown = true;
		}
	}

	public static void SetKey(string name)
	{		
		CreateObject();
		
		int id = instance.FindInput(name);
		
		if(id == -1)
		{
			InputClass i = new InputClass();
			i.name = name;
			i.pressed = true;
			instance.inputs.Add(i);
		}
		else
		{
			instance.inputs[id].pressed = true;
		}
	}
	
	/// <summary>
	/// For a known name it clears pressed, and Update then raises pressUp. A new name gets only the
	/// flag.
	/// </summary>
	public static void SetKeyUp(string name)
	{	
		CreateObject();
		
		int id = instance.FindInput(name);
		
		if(id == -1)
		{
			InputClass i = new InputClass();
			i.name = name;
			i.pressUp = true;
			instance.inputs.Add(i);
		}
		else
		{
			instance.inputs[id].pressed = false;
		}
	}
	
	/// <summary>
	/// An axis keeps its value until it is set again; nothing resets it each frame.
	/// </summary>
	public static void SetAxis(string name, float value)
	{	
		CreateObject();
		
		int id = instance.FindAxes(name);
		
		if(id == -1)
		{
			AxesClass a = new AxesClass();
			a.name = name;
			a.value = value;
			instance.axes.Add(a);
		}
		else
		{
			instance.axes[id].value = value;
		}
	}
	#endregion
	#region Get
	/// <summary>
	/// The getters return false or 0 for unknown names and never create entries.
	/// </summary>
	public static bool GetKeyDown(string name)
	{			
		CreateObject();
		
		int id = instance.FindInput(name);
		
		if(id != -1)
		{
			return instance.inputs[id].pressDown;
		}
		
		return false;
	}

	public static bool GetKey(string name)
	{			
		CreateObject();
		
		int id = instance.FindInput(name);
		
		if(id != -1)
		{
			return instance.inputs[id].pressed;
		}
		
		return false;
	}
	
	public static bool GetKeyUp(string name)
	{	
		CreateObject();
		
		int id = instance.FindInput(name);
		
		if(id != -1)
		{
			return instance.inputs[id].pressUp;
		}
		
		return false;
	}
	
	public static float GetAxis(string name)
	{	
		CreateObject();
		
		int id = instance.FindAxes(name);
		
		if(id != -1)
		{
			return instance.axes[id].value;
		}
		
		return 0;
	}
	#endregion
	#region AddEventListener
	/// <summary>
	/// Each name holds one callback per edge, and a later call replaces the earlier one. Any value
	/// other than PressDown registers for the release.
	/// </summary>
	public static void AddEventListener(string name, PressList press, Callback cal)
	{
		CreateObject();
		
		int id = instance.FindInput(name);
		
		if(id == -1)
		{
			InputClass i = new InputClass();
			i.name = name;
			
			if(press == PressList.PressDown)
			{
				i.pressDownCallback = cal;
			}
			else
			{
				i.pressUpCallback = cal;
			}
			
			instance.inputs.Add(i);
		}
		else
		{
			if(press == PressList.PressDown)
			{
				instance.inputs[id].pressDownCallback = cal;
			}
			else
			{
				instance.inputs[id].pressUpCallback = cal;
			}
		}
	}
	#endregion
	#region Class
	public delegate void Callback();
	
	public enum PressList
	{
		PressDown,
		PressUp
	}

	[Serializable]
	public class InputClass
	{	
		public string name;
		public bool pressDown;	
		public bool pressed;
		public bool pressing;
		public bool pressUp;
		public Callback pressDownCallback;
		public Callback pressUpCallback;
	}

	[Serializable]
	public class AxesClass
	{	
		public string name;
		public float value;
	}
	#endregion
}
