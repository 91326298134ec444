/*
 * Snaps a menu object's Y rotation to one of three rest angles (0/360, 128 or 233) after a drag,
 * and keeps a chosen angle across sessions. Each frame, Update adds a scaled and clamped drag
 * offset to the current angle and picks the band that sum falls in. It then sets Distance to that
 * band's angle and, while no drag is active, eases the rotation toward it. Start restores the
 * angle saved by OnDestroy under the same PlayerPrefs key. Taps are passed to the nearest MainMenu
 * found up the parent chain.
 */
using UnityEngine;

public class MainMenu_RotationSmoother : MonoBehaviour
{
	Transform CachedTransform;
	TBDragToRotate Dragger;
	MainMenu _menuRef;
	
	[HideInInspector]
	public MainMenu MenuRef
	{
		get
		{
			// Walks up from this transform through each parent until one carries a MainMenu; if
			// none does, the field stays null and the search runs again on the next access.
			if (_menuRef == null)
			{
				Transform tempTransform = transform;
				
				MainMenu temp = tempTransform.GetComponent<MainMenu>();
				while (temp == null && tempTransform != null)
				{
					tempTransform = tempTransform.parent;
					if (tempTransform == null)
						break;
					temp = tempTransform.GetComponent<MainMenu>();
				}
				
				_menuRef = temp;
			}
			return _menuRef;
		}
	}
	
	public float Distance;
	
	float LastY;
	
	void Start()
	{
		CachedTransform = transform;
		Dragger = GetComponent<TBDragToRotate>();
		if (Dragger != null) Dragger.Speed = 0.07f;
		
		if (PlayerPrefs.HasKey("MMRSy"))
		{
			// Only Y is restored; X and Z are reset to zero.
			CachedTransform.localEulerAngles = new Vector3(0, PlayerPrefs.GetFloat("MMRSy"), 0);
		}
	}
	
	void Update()
	{
		float lerpStepper = 5;
		
		// Drag is inverted and scaled, so a TotalDelta of 10 gives -25, and the result is held
		// within ±45 degrees.
		float TargetDragDelta = Dragger.TotalDelta * -2.5f;
		//clamp drag delta to 45
		if (TargetDragDelta < 0 && TargetDragDelta < -45)
			TargetDragDelta = -45;
		if (TargetDragDelta > 0 && TargetDragDelta > 45)
			TargetDragDelta = 45;
		
		// With Y at 100 and a delta of -45, the target is 55, which is below 60, so the object
		// eases toward 0.
		float TargetPosition = CachedTransform.localEulerAngles.y + TargetDragDelta;
		
		//LEFT Swipe
		
		//IF Y >= 300 lerp to 360
		if (TargetPosition >= 300)
		{
			// Both end bands record 0, so a restart restores the 0 rest angle.
			LastY = 0;
			Distance = Mathf.Abs(CachedTransform.localEulerAngles.y - 360);
			// The Lerp factor is deltaTime × 5, which closes a fixed share of the remaining gap
			// each frame.
			if (Dragger != null && !Dragger.Dragging)
				CachedTransform.localEulerAngles = Vector3.Lerp
					(
						 CachedTransform.localEulerAngles,
						new Vector3(0, 360, 0),
						 Time.deltaTime * lerpStepper
						);
		}
		//IF Y < 60 lerp to 0
		if (TargetPosition < 60)
		{
			LastY = 0;
			Distance = CachedTransform.localEulerAngles.y;
			if (Dragger != null && !Dragger.Dragging)
				CachedTransform.localEulerAngles = Vector3.Lerp
					(
						 CachedTransform.localEulerAngles,
						 new Vector3(0, 0, 0),
						 Time.deltaTime * lerpStepper
						);
		}
		
		
		//NOT LEFT Swipe
		//If Y >= 60, < 180 lerp to 128
		if (TargetPosition >= 60 && TargetPosition < 180)
		{
			LastY = 128;
			Distance = Mathf.Abs(CachedTransform.localEulerAngles.y - 128);
			if (Dragger != null && !Dragger.Dragging)
				CachedTransform.localEulerAngles = Vector3.Lerp
					(
						CachedTransform.localEulerAngles,
						new Vector3(0, 128,0),
						Time.deltaTime * lerpStepper
						);
		}
		
		//Right swipe
		//if Y >= 180 < 300 lerp to 233
		if (TargetPosition >= 180 && TargetPosition < 300)
		{
			LastY = 233;
			Distance = Mathf.Abs(CachedTransform.localEulerAngles.y - 233);
			if (Dragger != null && !Dragger.Dragging)
				CachedTransform.localEulerAngles = Vector3.Lerp
					(
						CachedTransform.localEulerAngles,
						new Vector3(0, 233,0),
						Time.deltaTime * lerpStepper
						);
		}
		
		
	}
	
	public void OnTap(TapGesture gesture)
	{
		MenuRef.OnObjectTapped();
	}
	
	void OnDestroy()
	{
		// Saves the band's angle rather than the current rotation.
		PlayerPrefs.SetFloat("MMRSy", LastY);
	}
	
}
