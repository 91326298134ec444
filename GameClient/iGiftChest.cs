/*
 * Shows one daily gift chest as a button: Set stores the chest ID and shows the sender name, and
 * releasing the press redeems that chest.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class iGiftChest : iButton
{
	public UILabel User;
	public UISprite Background;
	[HideInInspector] public long chestId;
		
	public void Set(DailyGiftItem chest)
	{
		if(chest == null) return;
		
		chestId = chest.DailyGiftID;
		if(User != null)
			User.text = chest.SenderName.Split(new char[]{'#'})[0];
		
		// Tells the parent grid to lay out its children again now that this entry has changed.
		nui_AutoSizedGridOrdered grid = transform.parent.GetComponent<nui_AutoSizedGridOrdered>();
		
		if(grid != null)
			grid.repositionNow = true;
	}
	
	public override void OnPress (bool isPressed)
	{
		if(isPressed) return;
		
		Account.RedeemGiftChest(chestId);
	}
}
