using System;
using System.Collections.Generic;

/// <summary>
/// Named events between the game's scripts. Listeners run in the order they were added; one whose
/// object has been destroyed is skipped.
/// </summary>
public class EventSystem
{
	public delegate void Callback();
	public delegate void CallbackObject(object e);

	private static List<KeyValuePair<string, Delegate>> listeners = new List<KeyValuePair<string, Delegate>>();

	#region AddEventListener
	public static void AddEventListener(string name, Callback callback)
	{
		listeners.Add(new KeyValuePair<string, Delegate>(name, callback));
	}

	public static void AddEventListener(string name, CallbackObject callback)
	{
		listeners.Add(new KeyValuePair<string, Delegate>(name, callback));
	}
	#endregion
	#region Dispatch
	public static void Dispatch(string name)
	{
		Dispatch(name, null);
	}

	public static void Dispatch(string name, object value)
	{
		foreach (KeyValuePair<string, Delegate> l in listeners.ToArray())
		{
			UnityEngine.Object target = l.Value.Target as UnityEngine.Object;

			if (l.Key != name || (!ReferenceEquals(target, null) && target == null))
			{
				continue;
			}

			if (l.Value is Callback)
			{
				((Callback)l.Value)();
			}
			else
			{
				((CallbackObject)l.Value)(value);
			}
		}
	}
	#endregion
}
