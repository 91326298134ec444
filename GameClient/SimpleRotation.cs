using UnityEngine;

public class SimpleRotation : MonoBehaviour 
{
	public Vector3 RotationAmount;

	// Update is called once per frame
	void Update () 
	{
		// The rotation is applied per frame, so speed follows frame rate. At 60 fps, 1 on y turns
		// 60 degrees per second.
		transform.Rotate(RotationAmount);
	}
}
