// Stand-in for the Unify community scripts Interpolate (Catmull-Rom paths) and MathFX (easing between two vectors).
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
	/// <summary>
	/// A Catmull-Rom curve through the points: 'slices' steps between each pair, starting on the first point and ending
	/// on the last (back on the first when 'loop').
	/// </summary>
	public static IEnumerable<Vector3> NewCatmullRom(Vector3[] nodes, int slices, bool loop)
	{
		int n = nodes.Length;
		if (n == 0) yield break;
		if (n == 1) { yield return nodes[0]; yield break; }
		int segments = loop ? n : n - 1;
		slices = Mathf.Max(1, slices);
		for (int s = 0; s < segments; s++)
		{
			Vector3 p0 = nodes[loop ? (s - 1 + n) % n : Mathf.Max(s - 1, 0)];
			Vector3 p1 = nodes[s];
			Vector3 p2 = nodes[(s + 1) % n];
			Vector3 p3 = nodes[loop ? (s + 2) % n : Mathf.Min(s + 2, n - 1)];
			for (int i = 0; i < slices; i++)
			{
				float t = (float)i / slices, t2 = t * t, t3 = t2 * t;
				yield return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
			}
		}
		yield return loop ? nodes[0] : nodes[n - 1];
	}
}

public static class MathFX
{
	/// <summary>Eases in and out (smoothstep).</summary>
	public static Vector3 Flat(Vector3 start, Vector3 end, float value) { return Lerp(start, end, value * value * (3f - 2f * value)); }

	/// <summary>Starts slowly.</summary>
	public static Vector3 EaseIn(Vector3 start, Vector3 end, float value) { return Lerp(start, end, 1f - Mathf.Cos(value * Mathf.PI * 0.5f)); }

	/// <summary>Ends slowly.</summary>
	public static Vector3 EaseOut(Vector3 start, Vector3 end, float value) { return Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f)); }

	/// <summary>Overshoots the end and settles back on it.</summary>
	public static Vector3 Burp(Vector3 start, Vector3 end, float value) { return Lerp(start, end, Easing.Spring(Mathf.Clamp01(value))); }

	static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
}
