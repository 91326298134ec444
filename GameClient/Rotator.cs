/*
 * Spins DragTarget around the vertical axis. While the pointer is pressed over this object,
 * horizontal mouse movement sets the yaw directly. After release, the last pointer delta decays as
 * inertia, and then auto-spin eases up toward 10 degrees per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Rotator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Transform DragTarget;
	private float dragVelocity;
	private float baseVelocity;
	public bool AutoSpin = true;
	public bool InertiaEnabled = true;

	private void Update()
	{
		if (DragTarget == null)
			return;

		// Dragging needs both a press and the pointer still over the object, so leaving mid-press
		// hands control to inertia or auto-spin.
		if (!isDown || !isValid)
		{
			if (InertiaEnabled && Mathf.Abs(dragVelocity) > 0.05f)
			{
				baseVelocity = 0;
				dragVelocity = Mathf.Lerp(dragVelocity, 0, Time.deltaTime * 5);
				DragTarget.localEulerAngles += Vector3.up * dragVelocity * Time.deltaTime * 20;
			}
			else if (AutoSpin)
			{
				if (baseVelocity < 10f)
					baseVelocity = Mathf.Lerp(baseVelocity, 10, Time.deltaTime * 5);
				DragTarget.localEulerAngles += Vector3.up * baseVelocity * Time.deltaTime;
			}
			return;
		}

		if (Input.GetMouseButton(0))
		{
			Vector3 delta = Input.mousePosition - origin;
			float dragAmount = delta.x;
			// The yaw is the angle at press time minus the horizontal mouse travel; for example,
			// an offset of 90 with 30 pixels to the right gives 60.
			DragTarget.eulerAngles = new Vector3(DragTarget.eulerAngles.x, offset - dragAmount, DragTarget.eulerAngles.z);
		}
	}

	private bool isDown;
	private bool isValid;
	private Vector3 origin;
	private float offset;

	public void OnPointerDown(PointerEventData eventData)
	{
		isDown = true;
		origin = Input.mousePosition;
		offset = DragTarget.eulerAngles.y;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isDown = false;
		dragVelocity = -eventData.delta.x;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		isValid = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isValid = false;
	}
}
