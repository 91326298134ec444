/*
 * Snaps this object to the main camera when it starts, either by parenting it at a local offset or
 * by placing it once at a world offset.
 */
using UnityEngine;

public class Attach2Camera : MonoBehaviour
{
	public bool uiCamera;
	private Camera c;

	public Vector3 offset = Vector3.zero;

	public bool parent = true;

	// Use this for initialization
	void Start()
	{
		c = Camera.main;
		if (parent)
		{
			transform.SetParent(c.transform);
			transform.localPosition = offset;
		}
		else
		{
			transform.position = c.transform.position + offset;
		}
	}
}
