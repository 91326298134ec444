// Stand-in for the LeanTween plug-in: LeanTween's static tweens, the LTDescr chain that configures them and the
// LeanTweenType easings the game names. Tweens run in the engine's frames on one hidden runner object: after the delay
// each moves its value to the target over its time (punch and shake end where they began), loops if asked, then
// calls its completion callback. A tween whose object is destroyed or cancelled stops without calling back.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInBack, easeOutBack, easeOutBounce, easeOutElastic, punch }

public class LTDescr
{
	internal GameObject target;
	internal bool hasTarget;
	internal Func<Vector3> read;
	internal Action<Vector3> write;
	internal Func<Vector3, Vector3> toFrom;
	internal Vector3[] path;
	internal Vector3 from, to;
	internal bool hasFrom, started, reversed, orientToPath, useEstimatedTime, pingPong;
	internal float time, delay, elapsed;
	internal int loopCount;
	internal Func<float, float> ease = Easing.Linear;
	internal Action onComplete;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = LeanTween.EaseFor(easeType); return this; }
	public LTDescr setEaseInQuad() { ease = Easing.InQuad; return this; }
	public LTDescr setEaseOutQuad() { ease = Easing.OutQuad; return this; }
	public LTDescr setFrom(Vector3 from) { this.from = from; hasFrom = true; return this; }

	/// <summary>How many times the tween plays; -1 repeats it until cancelled.</summary>
	public LTDescr setLoopCount(int loopCount) { this.loopCount = loopCount; return this; }

	/// <summary>Plays there and back, repeating until cancelled unless a loop count is set.</summary>
	public LTDescr setLoopPingPong() { pingPong = true; if (loopCount == 0) loopCount = -1; return this; }

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOrientToPath(bool doesOrient) { orientToPath = doesOrient; return this; }

	/// <summary>Runs on real time, ignoring the time scale.</summary>
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }

	/// <summary>Advances by dt; false once the tween has ended.</summary>
	internal bool Step(float dt)
	{
		if (delay > 0f) { delay -= dt; return true; }
		if (!started)
		{
			started = true;
			if (read != null && !hasFrom) from = read();
			if (toFrom != null) to = toFrom(from);
		}
		else elapsed += dt;

		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Sample(reversed ? 1f - t : t);
		if (t < 1f) return true;

		if (loopCount < 0 || --loopCount > 0)
		{
			elapsed = 0f;
			if (pingPong) reversed = !reversed;
			return true;
		}
		return false;
	}

	void Sample(float t)
	{
		float e = ease(t);
		if (path != null)
		{
			float along = Mathf.Clamp(e, 0f, 1f) * (path.Length - 1);
			int i = Mathf.Min((int)along, path.Length - 2);
			Vector3 p = path[i] + (path[i + 1] - path[i]) * (along - i);
			Transform tr = target.transform;
			if (orientToPath && path[i + 1] != path[i]) tr.rotation = Quaternion.LookRotation(path[i + 1] - path[i]);
			tr.position = p;
		}
		else if (write != null) write(from + (to - from) * e);
	}
}

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static readonly System.Random Rng = new System.Random();
	static GameObject runner;

	#region Tweens

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => t.position, v => t.position = v, to);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => t.localPosition, v => t.localPosition = v, to);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		LTDescr d = Add(gameObject, time, () => t.localPosition, v => t.localPosition = v, Vector3.zero);
		d.toFrom = start => new Vector3(start.x, to, start.z);
		return d;
	}

	/// <summary>Moves through the points in order, ending on the last one.</summary>
	public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
	{
		LTDescr d = Add(gameObject, time, null, null, Vector3.zero);
		d.path = to.Length > 1 ? to : new Vector3[] { to[0], to[0] };
		return d;
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => t.localEulerAngles, v => t.localEulerAngles = v, to);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => t.localScale, v => t.localScale = v, to);
	}

	/// <summary>Swings the scale out by 'scale' in every axis and back to where it was.</summary>
	public static LTDescr punchScale(GameObject gameObject, float scale, float time)
	{
		Transform t = gameObject.transform;
		LTDescr d = Add(gameObject, time, () => t.localScale, v => t.localScale = v, Vector3.zero);
		d.toFrom = start => start + Vector3.one * scale;
		d.ease = Easing.Punch;
		return d;
	}

	public static LTDescr shakePosition(GameObject gameObject, float amount, float time) { return shakePosition(gameObject, amount, time, true); }

	/// <summary>Random offsets up to 'amount' that die away; 'local' shakes the local position, else the world position.</summary>
	public static LTDescr shakePosition(GameObject gameObject, float amount, float time, bool local)
	{
		Transform t = gameObject.transform;
		LTDescr d = null;
		Action<Vector3> set = v => { if (local) t.localPosition = v; else t.position = v; };
		d = Add(gameObject, time, () => local ? t.localPosition : t.position, v =>
		{
			float k = 1f - Mathf.Clamp01(d.elapsed / Mathf.Max(d.time, 1e-6f));
			set(k <= 0f ? d.from : d.from + new Vector3(Jitter(), Jitter(), 0f) * (amount * k));
		}, Vector3.zero);
		return d;
	}

	/// <summary>Fades the NGUI widget or uGUI graphic on the object.</summary>
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		UnityEngine.UI.Graphic graphic = gameObject.GetComponent<UnityEngine.UI.Graphic>();
		return Add(gameObject, time,
			() => new Vector3(widget != null ? widget.alpha : graphic != null ? graphic.color.a : 1f, 0f, 0f),
			v =>
			{
				if (widget != null) widget.alpha = v.x;
				if (graphic != null) { Color c = graphic.color; c.a = v.x; graphic.color = c; }
			},
			new Vector3(to, 0f, 0f));
	}

	/// <summary>Tweens a float from 'from' to 'to', handing each value to the callback.</summary>
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = Add(gameObject, time, null, v => callOnUpdate(v.x), new Vector3(to, 0f, 0f));
		d.setFrom(new Vector3(from, 0f, 0f));
		return d;
	}

	/// <summary>Calls back once 'delayTime' has passed.</summary>
	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr d = Add(null, delayTime, null, null, Vector3.zero);
		d.onComplete = callback;
		return d;
	}

	/// <summary>Stops every tween on the object, without calling back.</summary>
	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => d.hasTarget && (object)d.target == (object)gameObject);
	}

	#endregion

	#region Running

	static LTDescr Add(GameObject target, float time, Func<Vector3> read, Action<Vector3> write, Vector3 to)
	{
		if (runner == null)
		{
			runner = new GameObject("~LeanTween");
			runner.AddComponent<LeanTween>();
			DontDestroyOnLoad(runner);
		}
		var d = new LTDescr { target = target, hasTarget = (object)target != null, time = time, read = read, write = write, to = to };
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (d.hasTarget && d.target == null) { tweens.Remove(d); continue; }
			if (d.Step(d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime)) continue;
			tweens.Remove(d);
			if (d.onComplete != null) d.onComplete();
		}
	}

	internal static Func<float, float> EaseFor(LeanTweenType type)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad: return Easing.InQuad;
			case LeanTweenType.easeOutQuad: return Easing.OutQuad;
			case LeanTweenType.easeInOutQuad: return Easing.InOutQuad;
			case LeanTweenType.easeInBack: return Easing.InBack;
			case LeanTweenType.easeOutBack: return Easing.OutBack;
			case LeanTweenType.easeOutBounce: return Easing.OutBounce;
			case LeanTweenType.easeOutElastic: return Easing.OutElastic;
			case LeanTweenType.punch: return Easing.Punch;
			default: return Easing.Linear;
		}
	}

	static float Jitter() { lock (Rng) return (float)(Rng.NextDouble() * 2 - 1); }

	#endregion
}
