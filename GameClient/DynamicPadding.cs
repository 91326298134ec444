/*
 * Every frame, sets one side of the LayoutGroup on this object to the total preferred size of the
 * listed Text components plus a fixed offset, and sets the other three sides to zero. It also runs
 * in the editor, so the padding follows text edits without entering play mode.
 */
using UnityEngine;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;

[ExecuteInEditMode]
public class DynamicPadding : MonoBehaviour 
{
	public enum PaddingTypes
	{
		Left = 0,
		Right,
		Top,
		Bottom
	}

	public PaddingTypes type = PaddingTypes.Left;
	public UnityEngine.UI.Text[] sources;
	public int offset = 0;

	UnityEngine.UI.LayoutGroup _layoutGroup = null;
	/// <summary>
	/// The component is found with GetComponent on first use and cached; while none is found, the
	/// lookup is repeated on each access.
	/// </summary>
	UnityEngine.UI.LayoutGroup layoutGroup
	{
		get{ 
			if(_layoutGroup == null) 
			{
				_layoutGroup = gameObject.GetComponent<UnityEngine.UI.LayoutGroup> ();
			}
			return _layoutGroup;
		}
	}

	void Update()
	{
		if(sources == null)
			return;

		switch (type)
		{
		case PaddingTypes.Bottom:
			// Null entries count as 0. The float sum is truncated before the offset is added:
			// heights 20.4 and 15.3 with offset 5 give (int)35.7 + 5 = 40.
			layoutGroup.padding = new RectOffset (0,0,0, (int)sources.Sum(i=> i == null ? 0 : i.preferredHeight) + offset);
			break;

		case PaddingTypes.Top:
			layoutGroup.padding = new RectOffset (0,0, (int)sources.Sum(i=> i == null ? 0 : i.preferredHeight) + offset, 0);
			break;

		case PaddingTypes.Right:
			layoutGroup.padding = new RectOffset (0, (int)sources.Sum(i=> i == null ? 0 : i.preferredWidth) + offset,0,0);
			break;

		case PaddingTypes.Left:
			layoutGroup.padding = new RectOffset ((int)sources.Sum(i=> i == null ? 0 : i.preferredWidth) + offset,0,0,0);
			break;
		}
	}
}
