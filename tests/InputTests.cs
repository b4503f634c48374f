/*
 * Exercises the qInput scripts through the stub engine. Each test calls Boot, feeds input by
 * pressing or releasing keys, setting axes or placing touches in Engine.touches, advances time
 * with Frame or Run, then asserts the virtual keys, callbacks and axes that qInput reports. The
 * touch tests set Application.platform to Android before the first frame. The rebinding test boots
 * a second time to show that on Android a bound key is not polled.
 */
using UnityEngine;
using Xunit;

public class InputTests : Play
{
	[Fact]
	public void Job02_Keyboard_DefaultBindingsDriveVirtualKeysCallbacksAndAxes()
	{
		Boot();
		int down = 0, up = 0;
		qInput.AddEventListener("Reload", qInput.PressList.PressDown, () => down++);
		qInput.AddEventListener("Reload", qInput.PressList.PressUp, () => up++);
		Engine.Press(KeyCode.R);
		Engine.Run(0.5f);
		Assert.True(qInput.GetKey("Reload"));
		// Half a second of frames with R held still counts a single PressDown, so the callback
		// fires on the press edge and not once per frame.
		Assert.Equal((1, 0), (down, up));
		Engine.Release(KeyCode.R);
		Engine.Run(0.1f);
		Assert.Equal((1, 1), (down, up));
		Assert.False(qInput.GetKey("Reload"));
		Engine.SetAxis("Horizontal", 0.5f);
		Engine.Frame();
		Assert.Equal(0.5f, qInput.GetAxis("Horizontal"));
	}

	[Fact]
	public void Job02_Keyboard_RebindingReplacesAKeyAndMobilePollsNone()
	{
		Boot();
		qInput.GetKey("Jump");
		qInputSettings.SetKey("Jump", KeyCode.T);
		Engine.Press(KeyCode.Space);
		Engine.Run(0.1f);
		Assert.False(qInput.GetKey("Jump"));
		Engine.Press(KeyCode.T);
		Engine.Run(0.1f);
		Assert.True(qInput.GetKey("Jump"));

		// The second Boot binds Jump back to Space, so the only change from the first half is the
		// Android platform.
		Boot();
		Application.platform = RuntimePlatform.Android;
		qInputSettings.SetKey("Jump", KeyCode.Space);
		Engine.Press(KeyCode.Space);
		Engine.Run(0.1f);
		Assert.False(qInput.GetKey("Jump"));
	}

	[Fact]
	public void Job03_Touch_ButtonPressesAVirtualKeyWithTweensAndLetsGoWhenHidden()
	{
		Boot();
		qInputButton button = Make<qInputButton>("FireButton");
		button.nameButton = "Fire";
		button.isTweenScale = true;
		Engine.Frame();
		button.gameObject.SendMessage("OnPress", true);
		Engine.Run(0.3f);
		Assert.True(qInput.GetKey("Fire"));
		Assert.Equal(0.5f, button.GetComponent<TweenAlpha>().value, 3);
		Assert.Equal(0.9f, button.transform.localScale.x, 3);
		button.gameObject.SetActive(false);
		// No OnPress false and no frame run comes between hiding the button and this check.
		Assert.False(qInput.GetKey("Fire"));
	}

	[Fact]
	public void Job03_Touch_JoystickAndTouchLookSetTheAxes()
	{
		Boot();
		Application.platform = RuntimePlatform.Android;
		Camera ui = Make<Camera>("UICamera");
		ui.orthographic = true;
		// With the stub screen of 1280 by 720, the view spans 2 units in height and about 3.56 in
		// width.
		ui.orthographicSize = 1f;
		qInputJoystick stick = ui.gameObject.AddComponent<qInputJoystick>();
		stick.NGUICamera = ui;
		stick.Joy = new GameObject("Joy");
		stick.Stick = new GameObject("Stick");
		ui.gameObject.AddComponent<qInputRotation>();
		Engine.Frame();
		Assert.False(stick.Joy.activeSelf);
		// Finger 1 starts on the left, where the joystick takes it, and finger 2 starts on the
		// right, where the look control takes it; the frame before these touches left Joy hidden.
		Engine.touches.Add(new Touch { fingerId = 1, position = new Vector2(100f, 100f), phase = TouchPhase.Began });
		Engine.touches.Add(new Touch { fingerId = 2, position = new Vector2(1000f, 300f), phase = TouchPhase.Began });
		Engine.Frame();
		Assert.True(stick.Joy.activeSelf);
		// A 500-pixel drag is expected to saturate the Horizontal axis at 1.
		Engine.touches[0] = new Touch { fingerId = 1, position = new Vector2(600f, 100f), phase = TouchPhase.Moved };
		Engine.touches[1] = new Touch { fingerId = 2, deltaPosition = new Vector2(10f, 0f), phase = TouchPhase.Moved };
		Engine.Frame();
		Assert.Equal(1f, qInput.GetAxis("Horizontal"), 3);
		// This expected value and the one in the last test differ only in the final factor: 0.96
		// with the default Screen.dpi of 96, and 1.6 when dpi is 0.
		Assert.Equal(10f * 0.02f * 0.96f, qInput.GetAxis("Mouse X"), 4);
		Engine.touches[0] = new Touch { fingerId = 1, phase = TouchPhase.Ended };
		Engine.touches[1] = new Touch { fingerId = 2, phase = TouchPhase.Ended };
		Engine.Frame();
		// Ended touches must bring both axes back to 0 and hide the joystick again.
		Assert.Equal((0f, 0f), (qInput.GetAxis("Horizontal"), qInput.GetAxis("Mouse X")));
		Assert.False(stick.Joy.activeSelf);
	}

	[Fact]
	public void Job03_Touch_LookFallsBackToAFixedScaleWhenTheScreenHasNoDpi()
	{
		Boot();
		Screen.dpi = 0f;
		Application.platform = RuntimePlatform.Android;
		Make<qInputRotation>();
		Engine.Frame();
		Engine.touches.Add(new Touch { position = new Vector2(1000f, 300f), phase = TouchPhase.Began });
		Engine.Frame();
		Engine.touches[0] = new Touch { deltaPosition = new Vector2(0f, 10f), phase = TouchPhase.Stationary };
		Engine.Frame();
		// A Stationary touch still counts its deltaPosition: 10 × 0.02 × 1.6 = 0.32.
		Assert.Equal(10f * 0.02f * 1.6f, qInput.GetAxis("Mouse Y"), 4);
	}
}
