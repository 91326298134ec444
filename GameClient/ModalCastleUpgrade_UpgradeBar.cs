/*
 * Sizes a bar with a base part for the current fraction and an upgrade part for the gain fraction,
 * both measured against the background width minus an edge on each side.
 */
using UnityEngine;

public class ModalCastleUpgrade_UpgradeBar : MonoBehaviour 
{
	#region [ Unity Managed ]
	public RectTransform Background;
	public RectTransform Base;
	public RectTransform BaseEdge;
	public RectTransform Upgrade;
	public float EdgeWidth = 4;
	#endregion
	
	public void Set(float current, float gain)
	{
		// With background width 208 and EdgeWidth 4, maxSize is 200. current 0.5 gives a base of
		// 100 and an edge of 104; gain 0.2 gives an upgrade of 40.
		float maxSize = Background.sizeDelta.x - (EdgeWidth * 2);

		if (Base != null)
			Base.sizeDelta = new Vector2 (maxSize * current, Base.sizeDelta.y);
		
		if (BaseEdge != null)
			BaseEdge.sizeDelta = new Vector2 (Base.sizeDelta.x + EdgeWidth, BaseEdge.sizeDelta.y);
		
		if (Upgrade != null)
			Upgrade.sizeDelta = new Vector2 (maxSize * gain, Upgrade.sizeDelta.y);
	}
}
