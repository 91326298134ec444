/*
 * Lerps the light's intensity from startIntensity to endIntensity over Duration once Delay seconds
 * have passed since Awake; Mathf.Lerp clamps, so it then holds endIntensity.
 */
using UnityEngine;

[AddComponentMenu("Custom/Light Fader")]
public class LightFader : MonoBehaviour {

    public float endIntensity;
	public float startIntensity = 1.0f;
	public float Duration = 0.5f;
	public float Delay;
	private float StartTime;
	
	void Awake () {
		
		StartTime = Time.time;
	}

	void Update () {

		if (Time.time - StartTime > Delay)
			light.intensity = Mathf.Lerp(startIntensity, endIntensity, (Time.time - StartTime - Delay) / Duration);

	}
}
