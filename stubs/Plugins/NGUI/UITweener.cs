// Stand-in for the NGUI plug-in (2.x API): the tweens (UITweener, TweenPosition, TweenAlpha, TweenScale). A tween runs
// in the engine's frames from 'from' to 'to' over its duration, then disables itself and sends callWhenFinished to
// eventReceiver with the tween as the argument.
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;

	/// <summary>Gets or adds the tween of type T on the object and starts it over with this duration.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.enabled = true;
		return comp;
	}

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + delta / duration) : 1f;
		Sample(Ease(mFactor));
		if (mFactor < 1f) return;

		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		switch (method)
		{
			case Method.EaseIn: return Easing.InQuad(t);
			case Method.EaseOut: return Easing.OutQuad(t);
			case Method.EaseInOut: return Easing.InOutQuad(t);
			case Method.BounceIn: return Easing.InBounce(t);
			case Method.BounceOut: return Easing.OutBounce(t);
			default: return t;
		}
	}

	/// <summary>Applies the tweened value at eased fraction f (0 = from, 1 = to).</summary>
	protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) { transform.localPosition = from + (to - from) * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		// No object, no tween: WorkshopMenu slides out a model that may not be there.
		if (go == null) return null;
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f) { transform.localScale = from + (to - from) * f; }

	/// <summary>Starts from and to at the current scale; the caller sets them.</summary>
	public static TweenScale Begin(GameObject go, float duration) { return Begin(go, duration, go.transform.localScale); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

/// <summary>Fades the widget on the object (or the first widget below it).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	float mAlpha = 1f;

	public float alpha
	{
		get { UIWidget w = Widget; return w != null ? w.alpha : mAlpha; }
		set { mAlpha = value; UIWidget w = Widget; if (w != null) w.alpha = value; }
	}

	UIWidget Widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
			return mWidget;
		}
	}

	protected override void Sample(float f) { alpha = from + (to - from) * f; }

	/// <summary>Starts from and to at the current alpha; the caller sets them.</summary>
	public static TweenAlpha Begin(GameObject go, float duration)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.to = comp.alpha;
		return comp;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
}
