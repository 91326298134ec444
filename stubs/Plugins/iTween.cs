// Stand-in for the iTween plug-in: the static tween calls the game makes (move, scale, rotate, look, value, audio,
// punch and shake). Each call adds an iTween component to the target that runs in the engine's frames: after its delay
// it moves the value to its target over 'time' (punch and shake end where they began), sends 'onupdate' each frame
// (ValueTo), then sends 'oncomplete' to 'oncompletetarget' (the target when unset) and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// This stub has only these ease types. An easetype string naming one of iTween's others, such
	/// as easeInOutSine, fails Enum.TryParse in Ease, which leaves the type at linear.
	/// </summary>
	public enum EaseType { linear, spring, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo, easeInBounce, easeOutBounce, easeOutElastic }

	static readonly System.Random Rng = new System.Random();

	Hashtable args;
	Func<Action<float>> prepare;
	Action<float> sample;
	float time, delay, elapsed;
	bool ignoreTimeScale;

	/// <summary>Arguments as name/value pairs; names are matched without regard to case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	#region Tweens

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		bool local = Flag(args, "islocal");
		Vector3 to = Vec(args["position"]);
		object look = args["looktarget"];
		Tween(target, args, () => local ? t.localPosition : t.position, p =>
		{
			if (local) t.localPosition = p; else t.position = p;
			if (look != null) Face(t, Vec(look));
		}, start => to);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Transform t = target.transform;
		Tween(target, Hash("time", time), () => t.localPosition, p => t.localPosition = p, start => start + amount);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Vector3 to = args["scale"] is Transform s ? s.localScale : (Vector3)args["scale"];
		Tween(target, args, () => t.localScale, v => t.localScale = v, start => to);
	}

	/// <summary>Jumps to the given scale and tweens back to the current one.</summary>
	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		Transform t = target.transform;
		Vector3 to = t.localScale;
		t.localScale = scale;
		Tween(target, Hash("time", time), () => t.localScale, v => t.localScale = v, start => to);
	}

	/// <summary>Eases a vector from its value at the start to the target computed from it.</summary>
	static void Tween(GameObject target, Hashtable args, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> toFrom)
	{
		Launch(target, args, () =>
		{
			Vector3 from = get(), to = toFrom(from);
			Func<float, float> ease = Ease(args);
			return f => set(from + (to - from) * ease(f));
		});
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		bool local = Flag(args, "islocal");
		Quaternion to = Quaternion.Euler(Vec(args["rotation"]));
		Launch(target, args, () =>
		{
			Quaternion from = local ? t.localRotation : t.rotation;
			Func<float, float> ease = Ease(args);
			return f =>
			{
				Quaternion q = Quaternion.Slerp(from, to, ease(f));
				if (local) t.localRotation = q; else t.rotation = q;
			};
		});
	}

	public static void LookTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		object look = args["looktarget"];
		Launch(target, args, () =>
		{
			Quaternion from = t.rotation;
			Vector3 dir = Vec(look) - t.position;
			Quaternion to = dir == Vector3.zero ? from : Quaternion.LookRotation(dir);
			Func<float, float> ease = Ease(args);
			return f => t.rotation = Quaternion.Slerp(from, to, ease(f));
		});
	}

	/// <summary>Tweens a float from 'from' to 'to', sending each value to 'onupdate' on 'onupdatetarget'.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]);
		string onUpdate = args["onupdate"] as string;
		GameObject receiver = args["onupdatetarget"] as GameObject ?? target;
		Launch(target, args, () =>
		{
			Func<float, float> ease = Ease(args);
			return f =>
			{
				if (onUpdate != null && receiver != null)
					receiver.SendMessage(onUpdate, from + (to - from) * ease(f), SendMessageOptions.DontRequireReceiver);
			};
		});
	}

	/// <summary>Tweens the volume and pitch of the object's AudioSource.</summary>
	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		AudioSource source = target.GetComponent<AudioSource>();
		if (source == null) return;
		Hashtable args = Hash("time", time);
		Launch(target, args, () =>
		{
			float v0 = source.volume, p0 = source.pitch;
			Func<float, float> ease = Ease(args);
			return f =>
			{
				float e = ease(f);
				source.volume = v0 + (volume - v0) * e;
				source.pitch = p0 + (pitch - p0) * e;
			};
		});
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }

	/// <summary>Swings the scale out by 'amount' and back to where it was.</summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Vector3 amount = Vec(args["amount"]);
		Launch(target, args, () =>
		{
			Vector3 from = t.localScale;
			return f => t.localScale = from + amount * Easing.Punch(f);
		});
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Shake(target, args, () => t.localPosition, v => t.localPosition = v);
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Transform t = target.transform;
		Shake(target, Hash("amount", amount, "time", time), () => t.localEulerAngles, v => t.localEulerAngles = v);
	}

	public static void ShakeScale(GameObject target, Vector3 amount, float time) { ShakeScale(target, Hash("amount", amount, "time", time)); }

	public static void ShakeScale(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Shake(target, args, () => t.localScale, v => t.localScale = v);
	}

	/// <summary>Random offsets up to 'amount' that die away; the value ends where it began.</summary>
	static void Shake(GameObject target, Hashtable args, Func<Vector3> get, Action<Vector3> set)
	{
		Vector3 amount = Vec(args["amount"]);
		Launch(target, args, () =>
		{
			Vector3 from = get();
			return f =>
			{
				float k = 1f - f;
				set(f >= 1f ? from : from + new Vector3(amount.x * Jitter() * k, amount.y * Jitter() * k, amount.z * Jitter() * k));
			};
		});
	}

	#endregion

	#region Running

	static void Launch(GameObject target, Hashtable args, Func<Action<float>> prepare)
	{
		// Each call adds a new component, and a running tween of the same kind is left going, so
		// two MoveTo calls on one object both drive it. iTween instead checks for conflicts and
		// removes the earlier tween.
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.prepare = prepare;
		// The length comes only from 'time'. This stub never reads the 'speed', 'looptype' or
		// 'onstart' arguments that iTween accepts, so every tween here runs exactly once.
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.ignoreTimeScale = Flag(args, "ignoretimescale");
	}

	void Update()
	{
		if (prepare == null) return;
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			return;
		}
		if (sample == null) sample = prepare();
		else elapsed += dt;
		float f = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		sample(f);
		if (f < 1f) return;

		prepare = null;
		string onComplete = args["oncomplete"] as string;
		GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
		if (onComplete != null && receiver != null)
		{
			if (args.ContainsKey("oncompleteparams"))
				receiver.SendMessage(onComplete, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			else
				receiver.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	static Func<float, float> Ease(Hashtable args)
	{
		EaseType type = EaseType.easeOutExpo;
		object e = args["easetype"];
		if (e is EaseType et) type = et;
		else if (e is string s) Enum.TryParse(s, true, out type);
		switch (type)
		{
			case EaseType.linear: return Easing.Linear;
			case EaseType.spring: return Easing.Spring;
			case EaseType.easeInQuad: return Easing.InQuad;
			case EaseType.easeOutQuad: return Easing.OutQuad;
			case EaseType.easeInOutQuad: return Easing.InOutQuad;
			case EaseType.easeInBounce: return Easing.InBounce;
			case EaseType.easeOutBounce: return Easing.OutBounce;
			case EaseType.easeOutElastic: return Easing.OutElastic;
			default: return Easing.OutExpo;
		}
	}

	static bool Flag(Hashtable args, string key) { return args[key] is bool b && b; }

	static Vector3 Vec(object value) { return value is Transform t ? t.position : (Vector3)value; }

	static void Face(Transform t, Vector3 point)
	{
		Vector3 dir = point - t.position;
		if (dir != Vector3.zero) t.rotation = Quaternion.LookRotation(dir);
	}

	static float Jitter() { lock (Rng) return (float)(Rng.NextDouble() * 2 - 1); }

	#endregion
}
