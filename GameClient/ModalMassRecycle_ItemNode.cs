/*
 * Shows one mass-recycle item. The level badge appears only when ItemLevel is above 0, and the
 * icon has no sprite animation. The selection border and marker are cleared by Set and toggled
 * together by SetSelected.
 */
using UnityEngine;

using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;

public class ModalMassRecycle_ItemNode : MonoBehaviour {

	public LocalizedText ItemLevel;
	public RawImage Icon;
	public Image Border;
	public Image LevelBG;
	public GameObject Selected;
	
	public void Set(ItemData itemData) {
		SetSelected(false);

		LevelBG.gameObject.SetActive(itemData.ItemLevel > 0);
		ItemLevel.SetText(itemData.GetIconDisplayItemLevel());
		DisplayUtils.SetItemIcon(itemData.ItemId, Icon, allowSpriteAnimation: false);
		Border.gameObject.SetActive(false);
		Selected.SetActive(false);
	}

	public void SetSelected(bool isSelected) {
		Border.gameObject.SetActive(isSelected);
		Selected.SetActive(isSelected);
	}
}
