using UnityEngine;

/// <summary>
/// Centring script of the scrolling screens (achievements, workshop, battle map): the screen sets
/// FocusedTarget, and on the next frame the object this sits on is moved so that the target comes to
/// its parent's centre, along the axes that Centering picks (1 centres that axis, 0 leaves it).
/// </summary>
public class UICenterOnTarget : MonoBehaviour
{
	/// <summary>The transform to bring to the centre; cleared once it is centred, so the view can be dragged again.</summary>
	public Transform FocusedTarget;

	/// <summary>Axes to centre on: x, y and z each 1 (centre) or 0 (keep).</summary>
	public Vector3 Centering = new Vector3(1, 1, 0);

	void Update()
	{
		if (FocusedTarget == null) return;

		Transform parent = transform.parent;
		Vector3 offset = parent != null ? parent.InverseTransformPoint(FocusedTarget.position) : FocusedTarget.position;
		transform.localPosition -= new Vector3(offset.x * Centering.x, offset.y * Centering.y, offset.z * Centering.z);
		FocusedTarget = null;
	}
}
