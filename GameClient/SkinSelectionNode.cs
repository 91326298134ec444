/*
 * Shows one character skin with its icon, an equipped marker and a selection border.
 */
using UnityEngine;
using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;

public class SkinSelectionNode : MonoBehaviour
{
	
	public RawImage Icon;
	
	public Image Border;
	
	public GameObject Equipped;
	#region Public APIs
	public void Set(CharacterSkin skin, bool equipped = false)
	{
		// Each Set clears the selection border, so a reused node never keeps an old highlight.
		SetSelected(false);
		DisplayUtils.SetCharacterSkinIcon(skin, Icon);
		Equipped.SetActive(equipped);
	}
	
	public void SetSelected(bool isSelected)
	{
		Border.gameObject.SetActive(isSelected);
	}
	#endregion
}
