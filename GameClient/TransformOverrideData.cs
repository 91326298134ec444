using System;
using UnityEngine;

/// <summary>
/// One entry of CharacterTransformOverride: the placement applied when Init is given this Id.
/// Position and Rotation (Euler angles) are local unless useGlobal is set; Scale is always local.
/// </summary>
[Serializable]
public class TransformOverrideData
{
	public string Id;

	public bool useGlobal;

	public Vector3 Position;

	public Vector3 Rotation;

	public Vector3 Scale = Vector3.one;
}
