/*
 * Bobs an object up and down around its starting local position along a sine wave, with height set
 * by Range and speed set by Frequency.
 */
using System;
using UnityEngine;

public class iFloater : MonoBehaviour {

    public float Seed;
	public float Range = 1f;
	public float Frequency = 1f;

    private Transform _cachedTransform;

    private Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    private Vector3 startPosition = Vector3.zero;
	
	void Start()
	{
		startPosition = CachedTransform.localPosition;
	}
	
	void Update()
	{
        if (CachedTransform != null)
		{
			// Seed gathers elapsed time, so floaters given different starting Seeds move out of
			// step; with Range 1 the object swings one unit above and below its start.
			Seed += Time.deltaTime;
            CachedTransform.localPosition = startPosition + (Vector3.up * Mathf.Sin(Seed * Frequency) * Range);
		}
	}
}
