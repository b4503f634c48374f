// Stand-in for NGUI's tweens and localization (TweenAlpha, TweenScale, Localization): a tween moves
// its value from the current one to the target over the duration; the project holds no
// localization data, so Localization.Get returns the key.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration;
	float elapsed;

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0f;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		Sample(duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f);
		if (elapsed >= duration) enabled = false;
	}

	protected abstract void Sample(float t);
}

public class TweenAlpha : UITweener
{
	public float value = 1f;
	float from, to;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		t.from = t.value;
		t.to = alpha;
		return t;
	}

	protected override void Sample(float t) { value = Mathf.Lerp(from, to, t); }
}

public class TweenScale : UITweener
{
	Vector3 from, to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = go.transform.localScale;
		t.to = scale;
		return t;
	}

	protected override void Sample(float t) { transform.localScale = Vector3.Lerp(from, to, t); }
}

public static class Localization
{
	public static string Get(string key) { return key; }
}
