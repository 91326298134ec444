using UnityEngine;

/// <summary>
/// Lobbed, YOffset and Time are only tuning values; of these, the beam ability here reads Time as
/// its scale tween duration.
/// </summary>
[System.Serializable]
/// <summary>
/// Handles cinematic projectile effect options
/// </summary>
public class CinematicProjectileEffect : CinematicEffect {
	/// <summary>
	/// Is the projectile lobbed
	/// </summary>
	public bool Lobbed;
	/// <summary>
	/// How high in the sky will the projectile get
	/// </summary>
	public float YOffset = 10f;
	/// <summary>
	/// How long before the projectile hits the target
	/// </summary>
	public float Time = 1f;
}
