/*
 * Shows one item in a selection list with its icon, level badge and equipped marker; SetSelected
 * toggles a border around it.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ItemSelectionNode : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText ItemLevel;
	public UnityEngine.UI.RawImage Icon;
	public UnityEngine.UI.Image Border;
	public UnityEngine.UI.Image LevelBG;
	public GameObject Equipped;
	#endregion
	
	public void Set (ItemData itemData, bool equipped = false) 
	{
		// Each Set clears the selection border, so callers must select the node again after
		// refilling it.
		this.SetSelected (false);

		// The level badge is hidden when the item level is 0 or below.
		this.LevelBG.gameObject.SetActive (itemData.ItemLevel > 0);
		this.ItemLevel.SetText (itemData.GetIconDisplayItemLevel());
		DisplayUtils.SetItemIcon (itemData.ItemId, this.Icon, false, false);

		this.Equipped.SetActive (equipped);
	}

	public void SetSelected (bool isSelected)
	{
		this.Border.gameObject.SetActive(isSelected);
	}
}
