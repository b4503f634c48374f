/*
 * Invokes the inspector-assigned click event whenever OnClick is called on it.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIClickEvent : MonoBehaviour 
{
	public UnityEvent click;

	void OnClick()
	{
		click.Invoke();
	}
}
