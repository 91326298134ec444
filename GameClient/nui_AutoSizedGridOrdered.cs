using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Grid")]
public class nui_AutoSizedGridOrdered : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Anchor { Left, Right, Center, }

	//	The type of arrangement used by the grid
	public Arrangement arrangement;
	public Anchor anchor;

	//	The initial offset of the grid
	public Vector2 initialOffset = Vector2.zero;

	//	The size of the empty space between the children
	public Vector2 padding = Vector2.zero;

	public float size = 600f;
	//	The scale of the children
	public float scale = 1f;

	//	Whether to hide inactive children
	public bool hideInactive = true;

	//	Whether to invert the x/y axes
	public bool invertX = false, invertY = false;

	//	If true, will reposition as soon as possible
	public bool repositionNow = false;

	public Transform[] objects;

	//	Whether the script was initialized
	bool mStarted = false;

	//	Reposition on start
	void Start ()
	{
		mStarted = true;
		Reposition();
	}

	//	Reposition as soon as possible
	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition ();
		}
	}

	//	Sorts based on name
static public int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }

	//	Positions all physical objects
	public void Reposition()
	{
		// Calls made before Start only set repositionNow, so the layout waits until the component
		// has started.
		if (!mStarted) { repositionNow = true; return; }

		float dirX = invertX ? -1:1;
		float dirY = invertY ? -1:1;

		float posX = initialOffset.x;
		float posY = initialOffset.y;
		float rowMaxY = 0;

		List<Transform> list = new List<Transform>();
		// objects must be assigned. Null entries in it are allowed and are skipped below.
		for (int i = 0, c = objects.Length; i < c; ++i)
		{
			list.Add(objects[i]);
		}
		// With invertY the objects are laid out in reverse order.
		if (invertY) list.Reverse();

		for (int i = 0; i < list.Count; ++i)
		{
			Transform child = list[i];

			//	Skip null and hidden children
			if (child == null) continue;
			if (!NGUITools.GetActive(child.gameObject) && hideInactive) continue;

			float z = child.localPosition.z;
			// posY is negated, so a growing posY moves children down.
			child.localPosition = new Vector3(posX, -posY, z);

			Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(child);

			//	Does the arrangement need to be horizontal?
			if (arrangement == Arrangement.Horizontal)
			{
				// A child 100 wide with padding.x 10 and scale 1 moves posX on by 110.
				posX += (bound.extents.x * 2f + padding.x) * scale * dirX;
				// rowMaxY keeps the tallest child in the row, or the widest child in the column
				// when vertical. It becomes the step to the next row or column.
				if (bound.extents.y*2f > rowMaxY) rowMaxY = bound.extents.y*2f;

				// The wrap test runs after the child is placed. The child that crosses size stays
				// on the current row, and the next child starts a new one.
				if (posX > size)
				{
					posX = initialOffset.x;
					posY += rowMaxY + padding.y * dirY;
					rowMaxY = 0;
				}
			}
			else //	Arrangement must be vertical
			{
				posY += (bound.extents.y * 2f + padding.y) * scale * dirY;
				if (bound.extents.x*2f > rowMaxY) rowMaxY = bound.extents.x*2f;

				if (posY > size)
				{
					posY = initialOffset.y;
					posX += rowMaxY + padding.x * dirX;
					rowMaxY = 0;
				}
			}
		}

		// The anchor offset uses the grid's bounds measured after layout. Center shifts every
		// child by half the size and Right by the full size, to the left when horizontal and down
		// when vertical. Left keeps the positions as laid out.
		switch(anchor)
		{
		default:
			//	Left
			break;
		case Anchor.Center:
			Bounds c = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform);
			foreach (Transform t in list)
			{
				if (t == null) continue;
				if(arrangement == Arrangement.Horizontal)
					t.localPosition = t.localPosition + (Vector3.left * c.extents.x);
				else if(arrangement == Arrangement.Vertical)
					t.localPosition = t.localPosition + (Vector3.down * c.extents.y);
			}
			break;
		case Anchor.Right:
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform);
			foreach (Transform t in list)
			{
				if (t == null) continue;
				if(arrangement == Arrangement.Horizontal)
					t.localPosition = t.localPosition + (Vector3.left * (b.extents.x*2f));
				else if(arrangement == Arrangement.Vertical)
					t.localPosition = t.localPosition + (Vector3.down * (b.extents.y*2f));
			}
			break;
		}

		//	Advanced scroll view
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		// Refreshes the scroll bars of an enclosing draggable panel, since its content has
		// changed.
		if (drag != null) drag.UpdateScrollbars(true);
	}

	Transform _cachedTransform = null;
	Transform cachedTransform { get { if (_cachedTransform == null) _cachedTransform = transform; return _cachedTransform; } }
}
