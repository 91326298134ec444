// Stand-in for the FingerGestures plug-in: the gesture recognizers, the gestures they hand to the game's OnTap/OnSwipe/
// OnDrag/OnPinch handlers, ScreenRaycaster, and the Toolbox script TBPinchToScale. There is no touch screen here, so a
// recognizer never raises a gesture.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection { None, Right, Left, Up, Down }

	public class Finger
	{
	}
}

public enum GestureRecognitionState { Ready, Started, InProgress, Failed, Ended }

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Gesture
{
	public List<FingerGestures.Finger> Fingers = new List<FingerGestures.Finger>();
	public GestureRecognitionState State;
	public Vector2 StartPosition;
	/// <summary>The object under the gesture (found by the ScreenRaycaster) and the raycast that found it.</summary>
	public GameObject Selection;
	public RaycastHit Hit;
}

public class DiscreteGesture : Gesture
{
}

public class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase;
}

public class TapGesture : DiscreteGesture
{
}

public class SwipeGesture : DiscreteGesture
{
	public FingerGestures.SwipeDirection Direction;
}

public class DragGesture : ContinuousGesture
{
	public Vector2 DeltaMove;
}

public class PinchGesture : ContinuousGesture
{
	public float Delta;
}

/// <summary>Base of the FingerGestures scripts.</summary>
public class FGComponent : MonoBehaviour
{
}

/// <summary>Finds the object under a gesture with these cameras.</summary>
public class ScreenRaycaster : FGComponent
{
	public Camera[] Cameras;
}

public abstract class GestureRecognizer : FGComponent
{
}

/// <summary>Recognizes gestures of one kind. There is no touch screen here, so it never recognizes one.</summary>
public abstract class GestureRecognizer<T> : GestureRecognizer where T : Gesture
{
}

public class TapRecognizer : GestureRecognizer<TapGesture> { }

public class SwipeRecognizer : GestureRecognizer<SwipeGesture> { }

public class DragRecognizer : GestureRecognizer<DragGesture> { }

public class PinchRecognizer : GestureRecognizer<PinchGesture> { }

/// <summary>FingerGestures Toolbox: pinching scales this object; ScaleAmount follows IdealScaleAmount.</summary>
public class TBPinchToScale : MonoBehaviour
{
	public float ScaleAmount = 1f;
	public float IdealScaleAmount = 1f;
	const float Sensitivity = 0.01f;

	float mApplied = float.NaN;

	void OnPinch(PinchGesture gesture)
	{
		IdealScaleAmount = Mathf.Max(0.01f, IdealScaleAmount + gesture.Delta * Sensitivity);
	}

	void Update()
	{
		ScaleAmount = Mathf.Lerp(ScaleAmount, IdealScaleAmount, Mathf.Clamp01(Time.deltaTime * 10f));
		if (ScaleAmount == mApplied) return;
		mApplied = ScaleAmount;
		transform.localScale = Vector3.one * ScaleAmount;
	}
}
