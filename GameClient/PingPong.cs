using UnityEngine;

public class PingPong : MonoBehaviour
{

	public Vector3 Amount = Vector3.zero;
	public float Duration = 1f;

	// Use this for initialization
	void Start()
	{
		// Tweens the local position out by Amount over Duration seconds and back again, looping
		// without end.
		LeanTween.moveLocal(gameObject, transform.localPosition + Amount, Duration).
				setUseEstimatedTime(true).
				setLoopPingPong();
	}
}
