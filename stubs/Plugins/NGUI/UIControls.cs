// Stand-in for the NGUI plug-in (2.x API): the controls and layout scripts the game drives (slider, input, popup list,
// button feedback, anchor, panel, draggable panel, centring, UI camera, tooltip). Each keeps the state its callers set
// and read back; nothing is drawn and no input arrives except what is sent to them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the NGUI scripts that run on real time rather than game time.</summary>
public class IgnoreTimeScale : MonoBehaviour
{
}

public class UISlider : IgnoreTimeScale
{
	float mValue = 1f;

	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	string mText = "";

	/// <summary>The label that shows the typed text.</summary>
	public UILabel label;
	public bool selected;

	/// <summary>Where a submit is sent (this object when unset) and the message sent, with the text as its argument.</summary>
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = mText;
		}
	}

	/// <summary>The user pressed Enter in the field: the text goes to the receiver.</summary>
	public void Submit()
	{
		GameObject target = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName)) target.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string selection;
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public float duration = 0.2f;
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;
}

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = Vector3.one;
	public Vector3 pressed = Vector3.one;
	public float duration = 0.2f;
}

public class UIButtonOffset : MonoBehaviour
{
	public Vector3 hover = Vector3.zero;
	public Vector3 pressed = Vector3.zero;
	public float duration = 0.2f;
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	public Vector2 absoluteOffset = Vector2.zero;
	public bool executeEveryFrame;
}

public class UIPanel : MonoBehaviour
{
	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
}

public class UIDraggablePanel : IgnoreTimeScale
{
	/// <summary>How far each axis may be dragged (0 locks an axis).</summary>
	public Vector3 scale = Vector3.one;

	/// <summary>The panel has no scroll bars to refresh here.</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
	}
}

public class UIDragPanelContents : MonoBehaviour
{
}

/// <summary>Keeps one child of this object centred: the one named as FocusedTarget, else the nearest to the centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public Transform FocusedTarget;

	public GameObject centeredObject { get; private set; }

	void OnEnable() { Recenter(); }

	void Update()
	{
		if (centeredObject == null || centeredObject.transform.parent != transform) Recenter();
	}

	public void Recenter()
	{
		Transform best = null;
		if (FocusedTarget != null && FocusedTarget.parent == transform && FocusedTarget.gameObject.activeInHierarchy)
			best = FocusedTarget;
		else
		{
			float bestDistance = float.MaxValue;
			foreach (Transform child in transform)
			{
				if (!child.gameObject.activeInHierarchy) continue;
				float distance = child.localPosition.sqrMagnitude;
				if (distance < bestDistance) { bestDistance = distance; best = child; }
			}
		}
		centeredObject = best != null ? best.gameObject : null;
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>The UI camera whose camera draws the given layer, or null.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera uiCam in FindObjectsOfType<UICamera>())
		{
			Camera cam = uiCam.GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & (1 << layer)) != 0) return uiCam;
		}
		return null;
	}
}

public class UITooltip : MonoBehaviour
{
	static string mText;

	/// <summary>Shows the shared tooltip with this text; null or empty hides it.</summary>
	public static void ShowText(string tooltipText)
	{
		mText = string.IsNullOrEmpty(tooltipText) ? null : tooltipText;
	}
}
