/*
 * Turns a press on this object into a held virtual key in qInput named nameButton, with optional
 * alpha and scale tweens as feedback. isPressed records the press so the key is still released if
 * the object is disabled while held.
 */
using UnityEngine;

public class qInputButton : MonoBehaviour
{
	public string nameButton;
	public bool isTweenAlpha = true;
	public float mTweenAlpha = 0.5f;
	public float mTweenAlphaDuration = 0.1f;
	public Vector3 mTweenScale = Vector3.one * 0.9f;
	public float mTweenScaleDuration = 0.2f;
	public bool isTweenScale = false;
	
	bool isPressed = false;
	bool isShowButton = false;
	GameObject mGameObject;

	#region Start - OnEnable
	void Start()
	{
		// Cached here. OnEnable runs before Start on the first enable, so the null check skips the
		// alpha tween that time.
		mGameObject = gameObject;
	}
	
	void OnEnable()
	{
		if(isTweenAlpha && mGameObject != null)
		{
			TweenAlpha.Begin(mGameObject, mTweenAlphaDuration, 1);
		}
	}
	#endregion
	#region OnPress
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			qInput.SetKey(nameButton);
			
			if(isTweenAlpha)
			{
				// Dims to mTweenAlpha while held; the release restores alpha 1 and scale one.
				TweenAlpha.Begin(mGameObject, mTweenAlphaDuration, mTweenAlpha);
			}
			
			if(isTweenScale)
			{
				TweenScale.Begin(mGameObject, mTweenScaleDuration, mTweenScale);
			}
		}
		else
		{
			qInput.SetKeyUp(nameButton);
			
			if(isTweenAlpha)
			{
				TweenAlpha.Begin(mGameObject, mTweenAlphaDuration, 1);
			}
			
			if(isTweenScale)
			{
				TweenScale.Begin(mGameObject, mTweenScaleDuration, Vector3.one);
			}
		}
		
		isPressed = pressed;
	}
	#endregion
	#region OnDisable
	/// <summary>
	/// Releases the key when the button is disabled while held, so it does not stay pressed in
	/// qInput.
	/// </summary>
	void OnDisable()
	{
		if(isPressed)
		{
			isPressed = false;
			qInput.SetKeyUp(nameButton);
		}
	}
	#endregion
}
