// Stand-in helper shared by the tween plug-in stand-ins (NGUI tweens, iTween, LeanTween): the easing curves their
// callers name, each mapping the elapsed fraction t (0..1) to an eased fraction (0 at the start, 1 at the end).
using System;

static class Easing
{
	const float Back = 1.70158f;

	public static float Linear(float t) { return t; }
	public static float InQuad(float t) { return t * t; }
	public static float OutQuad(float t) { return t * (2f - t); }
	public static float InOutQuad(float t) { return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t; }
	public static float OutExpo(float t) { return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t); }
	public static float InBack(float t) { return t * t * ((Back + 1f) * t - Back); }
	public static float OutBack(float t) { float u = t - 1f; return u * u * ((Back + 1f) * u + Back) + 1f; }

	public static float OutElastic(float t)
	{
		if (t <= 0f || t >= 1f) return t;
		return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
	}

	public static float OutBounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d; return n * t * t + 0.984375f;
	}

	public static float InBounce(float t) { return 1f - OutBounce(1f - t); }

	/// <summary>Overshoots and settles: a damped swing that is exactly 1 at the end.</summary>
	public static float Spring(float t) { return t >= 1f ? 1f : (float)(1 - Math.Cos(t * 4.5 * Math.PI) * Math.Exp(-6 * t)); }

	/// <summary>Out and back: a decaying swing toward the target that ends where it started (0).</summary>
	public static float Punch(float t) { return t <= 0f || t >= 1f ? 0f : (float)(Math.Sin(t * 3 * Math.PI) * (1 - t)); }
}
