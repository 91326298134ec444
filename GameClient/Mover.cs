/*
 * Moves the local position from where it was at Awake toward that point plus Offset, after Delay.
 * It moves either once over Duration or back and forth along a sine. Each enable snaps back to the
 * start and restarts the timer.
 */
using UnityEngine;

[AddComponentMenu("Custom/Mover")]
public class Mover : MonoBehaviour
{
    public Vector3 Offset = new Vector3(0, 0, 0);
    [HideInInspector]public Vector3 Destination;
    public float Duration = 1.0f;
    public float Delay;
    public bool Sine;
    public float Frequency = 1.0f;
 
    private Vector3 OriginalPosition;
    private Transform _Transform;
	private float Tween;
	private float StartTime;

	void Awake () {
		
		StartTime = Time.time;
		_Transform = transform;
		OriginalPosition = _Transform.localPosition;
		// Destination is fixed here from Offset as it is at Awake.
		Destination = OriginalPosition + Offset;
	}

    void OnEnable()
    {
		_Transform.localPosition = OriginalPosition;
		StartTime = Time.time;
    }

    void Update()
    {
		if (Time.time - StartTime > Delay) {
            if (Sine)
            {
				// The phase uses absolute Time.time, so the oscillation does not restart on
				// enable; sin of π/2 gives Tween 1, which is Destination.
				Tween = Mathf.Sin(Time.time * Frequency) * 0.5f + 0.5f;
				gameObject.transform.localPosition = Vector3.Lerp(OriginalPosition, Destination, Tween);
            }
            else
            {
				// Example: with Delay 0.5 and Duration 1, 1.0 s after the start this gives 0.5,
				// which is halfway.
				float tweenValue = Mathf.Clamp((Time.time - (StartTime + Delay)) / Duration, 0f, 1f);
				_Transform.localPosition = Vector3.Lerp(OriginalPosition, Destination, tweenValue);
				
            }
		}
    }
}
