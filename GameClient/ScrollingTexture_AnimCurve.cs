/*
 * Drives the main texture offset of one chosen material on this renderer from two animation
 * curves, sampled over the time since enable.
 */
using UnityEngine;

public class ScrollingTexture_AnimCurve : MonoBehaviour
{
	public float speed = 1f;
	public AnimationCurve xCurve;
	public AnimationCurve yCurve;
	public bool randomStartTime;
	public int matNumber;

	private Material toScroll;
	private float startTime;

	void Awake()
	{
		toScroll = GetComponent<Renderer>().materials[matNumber];
		if (toScroll.HasProperty("_MainTex") == false)
			return;
	}

	void OnEnable()
	{
		if (randomStartTime == true)
		{
			// The integer Range gives 0 to 9, so sampling starts before curve time zero; for
			// example, a lead of 4 samples the curves at -4 times speed at enable.
			startTime = Time.time + Random.Range(0,10);
		}
		else
		{
			startTime = Time.time;
		}
	}

	// Update is called once per frame
	void Update()
	{
		Vector2 offset = toScroll.GetTextureOffset("_MainTex");
		offset.x = xCurve.Evaluate((Time.time - startTime) * speed);
		offset.y = yCurve.Evaluate((Time.time - startTime) * speed);
		toScroll.SetTextureOffset("_MainTex", offset);
	}
}
