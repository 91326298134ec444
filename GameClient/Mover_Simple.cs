using UnityEngine;

public class Mover_Simple : MonoBehaviour {

	public Vector3 Offset = Vector3.zero;
	public float Duration = 1f;
	public AnimationCurve Curve;
	private Transform _Transform;

	private Vector3 OriginalPosition;
	private Vector3 Destination;
	private float StartTime;

	/// <summary>
	/// The start and target positions are captured only once, so later changes to Offset have no
	/// effect.
	/// </summary>
	void Awake () {
		_Transform = transform;
		OriginalPosition = _Transform.localPosition;
		Destination = OriginalPosition + Offset;
	}
	
	void OnEnable () {
		_Transform.localPosition = OriginalPosition;
		StartTime = Time.time;
	}

	void Update () {
		// Example: with Duration 2 and one second elapsed, 0.5 goes into the curve; the curve
		// output is clamped so the object stays between start and target.
		float linearTime = ((Time.time - StartTime) / Duration);
		float easedTime = Mathf.Clamp (Curve.Evaluate (linearTime),0f, 1f);
		_Transform.localPosition = Vector3.Lerp (OriginalPosition, Destination, easedTime);
	}
}
