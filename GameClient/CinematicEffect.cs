using UnityEngine;

/// <summary>
/// Chance is compared against a uniform roll in [0, 1), so 1 always spawns, 0 never does, and 0.25
/// spawns about one time in four.
/// </summary>
[System.Serializable]
/// <summary>
/// Used by animation events, handles spawning effects both parented and unparented
/// offset position of some description
/// </summary>
public class CinematicEffect
{
	/// <summary>
	/// Effect Prefab
	/// </summary>
	public GameObject EffectToPlay;
	/// <summary>
	/// Used to spawn parented effects
	/// </summary>
	public GameObject SpawnBone;
	/// <summary>
	/// Chance the effect will spawn at all
	/// </summary>
	public float Chance = 1f;
	/// <summary>
	/// Effect offset
	/// </summary>
	public Vector3 Offset;
	/// <summary>
	/// Boolean handling a parented effect or not
	/// </summary>
	public bool Parented;
	/// <summary>
	/// Bone to spawn the effect on
	/// </summary>
	public Bone targetBoneString;
}
