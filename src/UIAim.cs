using UnityEngine;

/// <summary>
/// The crosshair: each shot widens the spread by the weapon's accuracy and the spread settles back
/// over time; it also shows reload progress and a mark on a hit.
/// </summary>
public class UIAim : MonoBehaviour
{
	public static UIAim instance;

	public float spreadPerAccuracy = 0.001f;
	public float settleSpeed = 4f;
	public float hitTime = 0.2f;

	private float spread, reloadStart, reloadEnd, hitEnd;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		spread = Mathf.Lerp(spread, 0f, Time.deltaTime * settleSpeed);
	}

	/// <summary>
	/// The spread in viewport units: 0.01 is 1% of the screen.
	/// </summary>
	public Vector2 Fire(int accuracy)
	{
		spread += accuracy * spreadPerAccuracy;
		return new Vector2(spread, spread);
	}

	#region Reload / HitTarget
	public static void Reload(float seconds)
	{
		instance.reloadStart = Time.time;
		instance.reloadEnd = Time.time + seconds;
	}

	public static void StopReload()
	{
		instance.reloadEnd = 0f;
	}

	public static void HitTarget()
	{
		instance.hitEnd = Time.time + instance.hitTime;
	}
	#endregion

	void OnGUI()
	{
		Rect r = new Rect(Screen.width / 2 - 50, Screen.height / 2 - 10, 100, 20);
		GUI.Label(r, (hitEnd > Time.time ? "X " : "+ ") + spread.ToString("f3"));

		if (reloadEnd > Time.time)
		{
			r.y += 20;
			GUI.Label(r, "Reload " + (int)((Time.time - reloadStart) / (reloadEnd - reloadStart) * 100) + "%");
		}
	}
}
