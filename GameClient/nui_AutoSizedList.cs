/*
 * Lays out the active entries of Items in a row or column. Each item advances the offset by its
 * own measured widget size plus Padding, times Scale, and the total span is stored in TotalHeight.
 * The layout runs only when UpdateNow is set or Smooth is on, so with Smooth off a caller must set
 * UpdateNow after the content changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class nui_AutoSizedList : MonoBehaviour
{
	public enum eListDirection
	{
		Vertical,
		Horizontal
	}

	public eListDirection Direction = eListDirection.Vertical;
	
	public float Padding = 0.0f;
	public float BeginPositionOffset = 0.0f;
	public Transform[] Items = null;

	public bool UpdateNow = false;

	[HideInInspector]
	public int TotalHeight=0;

	public float Scale = 1f;
	public bool Smooth = true;

	public void LateUpdate()
	{
		if(!UpdateNow && !Smooth)
			return;
		// UpdateNow is reset before the pass, so one request triggers a single layout.
		UpdateNow = false;

		var posOffset = BeginPositionOffset;
		if (Items != null)
		{
			for (int i = 0; i < Items.Length; ++i)
			{
				var itm = Items[i];
				if (itm != null && itm.gameObject.activeInHierarchy)
				{
					if (Direction == eListDirection.Vertical)
					{
						// Easing here also requires play mode, so in the editor the items always
						// snap into place.
						if (itm.transform.localPosition.y != posOffset && Smooth && Application.isPlaying)
						{
							itm.transform.localPosition = Vector3.Lerp(itm.transform.localPosition, new Vector3(itm.transform.localPosition.x, posOffset, itm.transform.localPosition.z), Time.deltaTime * 10f);
						}
						else if (itm.transform.localPosition.y != posOffset || !Application.isPlaying)
						{
							itm.transform.localPosition = new Vector3(itm.transform.localPosition.x, posOffset, itm.transform.localPosition.z);
						}
						Bounds b = NGUIMath.CalculateRelativeWidgetBounds(itm);
						// A 30-unit-tall item with Padding 5 and Scale 1 pushes the next item's
						// offset 35 further.
						posOffset += (b.extents.y*2f + Padding) * Scale;
					}
					else if (Direction == eListDirection.Horizontal)
					{
						if (itm.transform.localPosition.x != posOffset && Smooth && Application.isPlaying)
						{
							itm.transform.localPosition = Vector3.Lerp(itm.transform.localPosition, new Vector3(posOffset, itm.transform.localPosition.y, itm.transform.localPosition.z), Time.deltaTime * 10f);
						}
						else if (itm.transform.localPosition.x != posOffset || !Application.isPlaying)
						{
							itm.transform.localPosition = new Vector3(posOffset, itm.transform.localPosition.y, itm.transform.localPosition.z);
						}
						Bounds b = NGUIMath.CalculateRelativeWidgetBounds(itm);
						posOffset += (b.extents.x*2f + Padding) * Scale;
					}
				}
			}
		}
		// This is the sum of all advances: two items of 35 give 70. It is truncated to int, and in
		// horizontal mode it measures along X.
		TotalHeight = (int)(posOffset-BeginPositionOffset);
	}
}
