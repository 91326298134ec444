/*
 * Forwards NGUI's message-style callbacks (OnHover, OnClick and the rest) to public C# events, so
 * several listeners can subscribe to one widget. Each handler invokes its event only when it has a
 * subscriber, so messages nobody listens for do nothing. OnHover also drives the shared tooltip
 * from the Tooltip field. ResetEvents drops all subscribers at once.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI Events")]
/// <summary>
/// this is a replacement for the default NGUI UIEventListeners
/// this adds multi-listener delegates
/// </summary>
public class UIEvents : MonoBehaviour
{
	public delegate void UIBoolEvent(bool value);
	public delegate void UIEvent();
	public delegate void UIFloatEvent(float delta);
	public delegate void UIGameObjectEvent(GameObject delta);
	public delegate void UIInputEvent(string text);
	public delegate void UIKeyEvent(KeyCode key);
	public delegate void UIVector2Event(Vector2 delta);

	/// <summary>
	/// Leaving this as an empty string means the widget has no tooltip, so OnHover passes null to
	/// the tooltip even while the pointer is over it.
	/// </summary>
	public string Tooltip = string.Empty;

	public event UIBoolEvent OnUIHover;
	public event UIBoolEvent OnUIPress;
	public event UIEvent OnUIClick;
	public event UIEvent OnUIDoubleClick;
	public event UIBoolEvent OnUISelect;
	public event UIVector2Event OnUIDrag;
	public event UIGameObjectEvent OnUIDrop;
	public event UIInputEvent OnUIInput;
	public event UIBoolEvent OnUITooltip;
	public event UIFloatEvent OnUIScroll;
	public event UIKeyEvent OnUIKey;
	public event UIBoolEvent OnUIActivate;

	void OnHover(bool isOver)
	{
		if (OnUIHover != null)
		{
			OnUIHover(isOver);
		}

		//If showing the tooltip, handle the text change as well
		if (isOver && Tooltip != string.Empty)
		{
			UITooltip.ShowText(Tooltip);
		}
		else
		{
			UITooltip.ShowText(null);
		}
	}

	void OnPress(bool isDown)
	{
		if (OnUIPress != null)
		{
			OnUIPress(isDown);
		}
	}

	void OnClick()
	{
		if (OnUIClick != null)
		{
			OnUIClick();
		}
	}

	void OnDoubleClick()
	{
		if (OnUIDoubleClick != null)
		{
			OnUIDoubleClick();
		}
	}

	void OnSelect(bool selected)
	{
		if (OnUISelect != null)
		{
			OnUISelect(selected);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (OnUIDrag != null)
		{
			OnUIDrag(delta);
		}
	}

	void OnDrop(GameObject drag)
	{
		if (OnUIDrop != null)
		{
			OnUIDrop(drag);
		}
	}

	void OnInput(string text)
	{
		if (OnUIInput != null)
		{
			OnUIInput(text);
		}
	}

	void OnTooltip(bool show)
	{
		if (OnUITooltip != null)
		{
			OnUITooltip(show);
		}
	}

	void OnScroll(float delta)
	{
		if (OnUIScroll != null)
		{
			OnUIScroll(delta);
		}
	}

	void OnKey(KeyCode key)
	{
		if (OnUIKey != null)
		{
			OnUIKey(key);
		}
	}

	void OnActivate(bool activated)
	{
		if (OnUIActivate != null)
		{
			OnUIActivate(activated);
		}
	}

	/// <summary>
	/// Reset all listeners
	/// </summary>
	public void ResetEvents()
	{
		OnUIHover       = null;
		OnUIPress       = null;
		OnUIClick       = null;
		OnUIDoubleClick = null;
		OnUISelect      = null;
		OnUIDrag        = null;
		OnUIDrop        = null;
		OnUIInput       = null;
		OnUITooltip     = null;
		OnUIScroll      = null;
		OnUIKey         = null;
		OnUIActivate    = null;
	}
}
