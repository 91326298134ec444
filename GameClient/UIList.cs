/*
 * Stacks the active entries of Items along one local axis every frame. Each item's slot is
 * BeginPositionOffset plus (ItemSize + Padding) * Scale for every earlier active item. With Smooth
 * on, items ease toward their slot; with it off, they snap.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIList : MonoBehaviour
{
	public enum eListDirection
	{
		Vertical,
		Horizontal
	}

	public eListDirection Direction = eListDirection.Vertical;
	public float ItemSize = 0.0f;
	public float Padding = 0.0f;
	public float BeginPositionOffset = 0.0f;
	public Transform[] Items = null;

	public float Scale = 1f;
	public bool Smooth = true;

	public void Update()
	{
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
						// The lerp factor is deltaTime * 10, so at 60 fps each frame closes about
						// a sixth of the remaining gap, and the item approaches its slot
						// gradually.
						if (itm.transform.localPosition.y != posOffset && Smooth)
						{
							itm.transform.localPosition = Vector3.Lerp(itm.transform.localPosition, new Vector3(itm.transform.localPosition.x, posOffset, itm.transform.localPosition.z), Time.deltaTime * 10f);
						}
						else if (itm.transform.localPosition.y != posOffset || !Application.isPlaying)
						{
							itm.transform.localPosition = new Vector3(itm.transform.localPosition.x, posOffset, itm.transform.localPosition.z);
						}
					}
					else if (Direction == eListDirection.Horizontal)
					{
						if (itm.transform.localPosition.x != posOffset && Smooth)
						{
							itm.transform.localPosition = Vector3.Lerp(itm.transform.localPosition, new Vector3(posOffset, itm.transform.localPosition.y, itm.transform.localPosition.z), Time.deltaTime * 10f);
						}
						else if (itm.transform.localPosition.x != posOffset || !Application.isPlaying)
						{
							itm.transform.localPosition = new Vector3(posOffset, itm.transform.localPosition.y, itm.transform.localPosition.z);
						}
					}
					// Null or inactive entries never reach this line, so hidden items leave no
					// gap. With offset 0, ItemSize 40, Padding 10 and Scale 1, the visible items
					// sit at 0, 50 and 100.
					posOffset += (ItemSize + Padding) * Scale;
				}
			}
		}
	}
}
