/*
 * Small helpers for colours, random numbers, integer powers and Unix-second timestamps.
 */
using System;
using UnityEngine;

public static class MathUtils 
{
  public static UnityEngine.Random Random = new UnityEngine.Random();

  /// <summary>
  /// A colour from 0-255 channel values (opaque).
  /// </summary>
  public static Color rgbToColor(int r, int g, int b)
  {
    return new Color(r / 255f, g / 255f, b / 255f);
  }

  public static int GetRandomInt(int min, int max)
  {
    // Advances the shared seed before each draw, so consecutive calls start from different seeds.
    Random.seed++;
    return Random.Range(min, max);
  }
  
	//Random Float between two ranges
	public static float GetRandomFloat(float min, float max)
	{
		Random.seed++;
		return Random.Range(min, max);
	}
	
  //Implementation of exponentiation by squaring.  Returns x^pow
	public static int GetPowerOfInt(int x, uint pow)
	{
		int ret = 1;
		while (pow != 0)
		{
			if ((pow & 1) == 1)
				ret *= x;
			x *= x;
			pow >>= 1;
		}
		return ret;
	}
	
  public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	public static int DateTimeToInt(DateTime d)
	{
    // Rounds down to whole seconds since 1970 UTC.
    return (int)Math.Floor((d - UnixEpoch).TotalSeconds);
	}
	
	public static DateTime IntToDateTime(int i)
	{
		return UnixEpoch.AddSeconds(i);
	}
}
