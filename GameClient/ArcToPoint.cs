/*
 * Moves this object along a curved path from a start point to an end point, bending through the
 * halfway point shifted by an offset. Initialize builds the waypoints with
 * Interpolate.NewCatmullRom, activates the object and starts the ArcUpdate coroutine, which steps
 * through consecutive waypoints on fixed-update waits; Stop halts that coroutine.
 */
using UnityEngine;
using System.Linq;
using System.Collections;

public class ArcToPoint : MonoBehaviour 
{
	public float _Duration = 1.0f;
	protected float _TimePerWaypoint = 1.0f;
		
	protected Transform _CachedTransform;
	protected Vector3[] _Waypoints;
	
	protected float _StartTime;
		
	// Use this for initialization
	void Awake () 
	{
		_CachedTransform = transform;
	}
	
	GameObject sender;
	protected float _Delay;
	/// <summary>
	/// Sets the wait before movement starts, then runs the normal setup; the delay stays stored for
	/// later calls without one.
	/// </summary>
	public void Initialize (Vector3 startPosition,Vector3 endPosition,Vector3 Offset,float duration,float delay){
		
		this._Delay = delay;
		Initialize(startPosition,endPosition,Offset,duration);
		
	}
	
	public void Initialize (Vector3 startPosition,Vector3 endPosition,Vector3 Offset,float duration)
	{
		_StartTime = Time.time;
		_Duration = duration;
		
		// For example, start (0,0,0), end (4,0,0) and Offset (0,2,0) give mid (2,2,0).
		var mid = (endPosition - startPosition) * 0.5f;
		mid += Offset;
		mid += startPosition;
		_Waypoints = Interpolate.NewCatmullRom(new Vector3[] {startPosition,mid, endPosition },6, false).ToArray();
		
		gameObject.SetActive(true);
		StartCoroutine("ArcUpdate");
	}
	
	public static Vector3[] GetVectorArray(Vector3 startPosition, Vector3 endPosition, Vector3 Offset, float duration)
	{
		var mid = (endPosition - startPosition) * 0.5f;
		mid += Offset;
		mid += startPosition;
		Vector3[] _Waypoints = Interpolate.NewCatmullRom(new Vector3[] {startPosition,mid, endPosition },6, false).ToArray();
		
		return _Waypoints;		
	}
	
	public void Stop()
	{
		StopCoroutine("ArcUpdate");
	}
	
	protected IEnumerator ArcUpdate()
	{
		while(_Waypoints == null || _Waypoints.Length == 0)
			yield return new WaitForFixedUpdate();
		if(_Delay>0){
			yield return new WaitForSeconds (_Delay);
		}
		transform.parent = null;
		// Duration is split by the waypoint count, not the segment count: 1 second over 10
		// waypoints gives 0.1 seconds for each of 9 segments.
		_TimePerWaypoint = _Duration / _Waypoints.Length;
		float Delta = 0;
		// The first segment is timed from Initialize, so time spent in the delay counts against
		// it.
		float tempTime = _StartTime;
		
		for(int i = 0; i < _Waypoints.Length - 1; i++)
		{
			while(Delta < 1)
			{
				yield return new WaitForFixedUpdate();
				Delta = Time.time - tempTime;
				Delta /= _TimePerWaypoint;
				_CachedTransform.position = Vector3.Slerp(_Waypoints[i],_Waypoints[i+1],Delta);
			}
			Delta = 0;
			tempTime = Time.time;
		}
	}
}
