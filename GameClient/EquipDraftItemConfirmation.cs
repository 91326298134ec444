/*
 * Shows a modal that asks whether to equip a draft item to a character. Show stores the item id,
 * character id and both callbacks in static fields and then has DisplayUI build the screen. Init
 * runs on the new instance, reads those statics to fill the icons, and picks either the equip
 * prompt or the "already has 3 items" message. OpenSequence fades the background in and slides the
 * content down from above. Either button runs its callback and then CloseSequence slides the
 * content out, fades the background and removes the UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;

public class EquipDraftItemConfirmation : iManager
{
	public GameObject Background;
	public GameObject Content;
	public GameObject Valid;
	public GameObject Invalid;
	public UISprite ItemIcon;
	public UISprite CharacterIcon;
	public UISprite EquippedItemIcon1, EquippedItemIcon2, EquippedItemIcon3;
	public UILabel Info;

	/// <summary>
	/// These statics carry Show's arguments to Init, because DisplayUI creates the instance after
	/// Show has stored them; a later Show overwrites them.
	/// </summary>
	static System.Action cachedConfirmedCallback;
	static System.Action cachedCanceledCallback;
	static int cachedItemId = -1;
	static int cachedCharacterId = -1;

    public static EquipDraftItemConfirmation ActiveInstance;

    public static void Show(int itemId, int characterId, System.Action confirmedCallback = null, System.Action canceledCallback = null)
	{
        // Show does nothing while an instance is registered, so a second call cannot replace the
        // pending item, character or callbacks.
        if (ActiveInstance != null) return;
        cachedItemId = itemId;
		cachedCharacterId = characterId;
        cachedConfirmedCallback = confirmedCallback;
		cachedCanceledCallback = canceledCallback;
		DisplayUI("EquipDraftItemConfirmation", -7.8f, false);
	}
	
    public override void Init()
	{
		base.Init();
		ActiveInstance = this;
		DisplayUtils.SetItemIcon(cachedItemId, ItemIcon);
		DisplayUtils.SetCharacterIcon(cachedCharacterId, 1, CharacterIcon);
		Character character = GameMetadata.Characters[cachedCharacterId];
		Item Item = GameMetadata.Items[cachedItemId];

		// Each equipped slot is filled only when the character's list has that many entries; for
		// example, Count 2 sets icons 1 and 2 and leaves icon 3 unchanged.
		if(Account.EquippedDraftCharacters[cachedCharacterId].Count > 0){
			DisplayUtils.SetItemIcon(Account.EquippedDraftCharacters[cachedCharacterId][0], EquippedItemIcon1);
		}
		if(Account.EquippedDraftCharacters[cachedCharacterId].Count > 1){
			DisplayUtils.SetItemIcon(Account.EquippedDraftCharacters[cachedCharacterId][1], EquippedItemIcon2);
		}
		// Three equipped items means the character is full, so the Invalid panel replaces Valid
		// and the text names the character instead of offering the equip.
		if(Account.EquippedDraftCharacters[cachedCharacterId].Count > 2){
			DisplayUtils.SetItemIcon(Account.EquippedDraftCharacters[cachedCharacterId][2], EquippedItemIcon3);
			Info.text = string.Format("{0} already has 3 items equipped.", character.GetName(1));
			Valid.SetActive(false);
			Invalid.SetActive(true);
		} else{
			Info.text = string.Format("Equip {0} to {1}?", Item.Name, character.GetName(1));
			Valid.SetActive(true);
			Invalid.SetActive(false);
		}
		
		// The background starts transparent and the content starts two screen heights up, so
		// OpenSequence can animate both in; with Screen.height 768 the content begins at y 1536.
		DisplayUtils.SetUIObjectOpacity(Background, 0);
		
		Content.transform.localPosition = Vector3.up * (Screen.height*2);
		
		StartCoroutine(OpenSequence());
	}
	
	IEnumerator OpenSequence()
	{
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
		yield return new WaitForSeconds(0.2f);
		
		// from and to are set after Begin so the slide runs from the off-screen start to the
		// centre rather than from wherever the content currently sits.
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero;
		tpc.from = Vector3.up * (Screen.height*2);
	}
	
	IEnumerator CloseSequence()
	{
		// The content slides to two screen heights below while the background fades out 0.2 s
		// later; the final 0.3 s wait covers the 0.25 s fade before RemoveUI.
		TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * (Screen.height*-2);
		tpc.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0);
		
		yield return new WaitForSeconds(0.3f);
		
		RemoveUI(_mID);
	}
	
	public override void ButtonPressed(iButton button)
	{
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
        switch(button._TYPE)
		{
	        // The callback runs before the close animation starts, so it fires while the dialog is
	        // still visible for about half a second.
	        case "cancel":
				if(cachedCanceledCallback != null) cachedCanceledCallback();
                StartCoroutine(CloseSequence());
	            break;
	        case "confirm":
				if(cachedConfirmedCallback != null) cachedConfirmedCallback();
				StartCoroutine(CloseSequence());
				break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
