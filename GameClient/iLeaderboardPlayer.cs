/*
 * Shows one leaderboard row and turns a short tap on it into a context menu for that player. Set
 * fills the labels, sizes the rank text by its digit count, tints the viewer's own row and stripes
 * the others, then asks the parent grid to lay out again. OnPress times the press against
 * ServerTime and picks the menu entries from the viewer's friendship with that player. The menu
 * handlers show the icon again, then call Account or GameOperations with the cached player's ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.Social.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class iLeaderboardPlayer : iButton 
{
	public UILabel Name;
	public UILabel Rank;
	public UILabel Trophies;
	public UISprite BattleFlag;
	public UISprite Icon;
	public UISlicedSprite Background;
	
	/// <summary>
	/// Player from the last Set; OnPress and every handler act on its AccountID.
	/// </summary>
	LeaderboardAccountDataModel cachedPlayer;
	/// <summary>
	/// Server time of the last press-down, kept so a release can tell a tap from a hold.
	/// </summary>
	DateTime onTapTime;
	
	public void Set(LeaderboardAccountDataModel player)
	{
		if(player == null) return;		
		cachedPlayer = player;
		
		Name.text = player.DisplayName.Split(new char[]{'#'})[0];
		Trophies.text = player.Trophies.ToString();
		Rank.text = string.Format("{0}.", player.Rank.ToString());
		// More digits get a smaller scale so the rank fits. Rank 1234567 gets 22, rank 123456 gets
		// 25, and rank 12345 gets 30.
		if(player.Rank > 999999)
		{
			Rank.cachedTransform.localScale = new Vector3(22, 22, 1);
		}
		else if(player.Rank > 99999)
		{
			Rank.cachedTransform.localScale = new Vector3(25, 25, 1);
		}
		else
		{
			Rank.cachedTransform.localScale = new Vector3(30, 30, 1);
		}
		
		DisplayUtils.SetBattleFlagIcon(player.ActiveBattleFlag, BattleFlag);
		
		// The viewer's own row is tinted and has no icon.
		if(player.AccountID == Account.AccountID) // Self
		{
			Background.color = new Color(0.86f, 1f, 0.89f, 0.8f);
			Icon.enabled = false;
		}
		else
		{
			// Odd ranks show the background and even ranks hide it, which makes alternating
			// stripes.
			Background.enabled = player.Rank % 2 == 1;
		}
		
		nui_AutoSizedGridOrdered grid = transform.parent.GetComponent<nui_AutoSizedGridOrdered>();
		
		if(grid != null)
			grid.repositionNow = true;
	}
	
	public override void OnPress (bool isPressed)
	{
		// Tapping your own row does nothing.
		if(cachedPlayer.AccountID == Account.AccountID)
			return;
		
		if(isPressed)
		{
			onTapTime = ServerTime.Now;
			return;
		}
		
		// A release more than a tenth of a second after the press counts as a hold and is ignored.
		if((ServerTime.Now - onTapTime).TotalSeconds > 0.1f)
			return;
		
		// The icon is hidden while a menu is open; dismissing the menu or picking an entry shows
		// it again.
		Icon.alpha = 0f;

		// Friends get a duel and a message option, and rejected or blocked players get only a
		// duel. Players not in the friend list are offered a friend request and a duel.
		if(Account.FriendList.ContainsKey(cachedPlayer.AccountID))
		{
			Friendship fr = Account.FriendList[cachedPlayer.AccountID];
			if(fr.FriendshipType == FriendshipTypes.Accepted || fr.FriendshipType == FriendshipTypes.Favorite) // Friend
			{
				iContextMenu.Show(Icon.cachedTransform.position, null, 
					new iContextMenuData[] {
					new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive), 
					new iContextMenuData("Send Message.", SendMessagePressed, iContextMenuData.Types.Positive)},
					OnContextMenuDismissed);
			}
			else if(fr.FriendshipType == FriendshipTypes.Rejected || fr.FriendshipType == FriendshipTypes.Blocked) // Blocked Player
			{
				iContextMenu.Show(Icon.cachedTransform.position, null, 
					new iContextMenuData[] {
					new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive)},
					OnContextMenuDismissed); 
			}
			else // Pending Friend Request
			{
				// A pending request opens no menu, so the icon is shown again right away.
				Icon.alpha = 1f;
			}
		}
		else // Stranger
		{
			iContextMenu.Show(Icon.cachedTransform.position, null, 
				new iContextMenuData[] {
				new iContextMenuData("Add to friends!", AddFriendPressed, iContextMenuData.Types.Positive),
				new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive)},
				OnContextMenuDismissed); 
		}
	}
	
	void OnContextMenuDismissed()
	{
		Icon.alpha = 1f;
	}
	
	void ViewBarracksPressed(object target)
	{
		Icon.alpha = 1f;
		if(cachedPlayer == null)
			return;
		
		GameOperations.RequestBarracksDataForAccount(cachedPlayer.AccountID);
	}
	
	void AddFriendPressed(object target)
	{
		Icon.alpha = 1f;
		if(cachedPlayer == null)
			return;
	
		// Marks the request as sent from this menu before sending it.
		Account.ActiveFriendshipRequestType = Account.FriendRequestTypes.CONTEXTUAL;
		Account.SendFriendRequest(cachedPlayer.AccountID);
	}
	
	void RequestDuelPressed(object target)
	{
		Icon.alpha = 1f;
		if(cachedPlayer == null)
			return;
		
		GameOperations.RequestDuel(new DuelRequestModel {
			 DuelStatus = DuelStates.Pending,
			 SourceID = Account.AccountID,
			 SourceName = Account.DisplayName,
			 TargetID = cachedPlayer.AccountID,
			 TargetName = cachedPlayer.DisplayName });
	}
	
	void ReportAbusePressed(object target)
	{
		Icon.alpha = 1f;
		if(cachedPlayer == null)
			return;
		
		Account.ReportAbuse(cachedPlayer.AccountID);
	}
	
	void SendMessagePressed(object target)
	{
		Icon.alpha = 1f;
		if(cachedPlayer == null)
			return;
		
		// Send passes the typed text to PrivateMessageTextSubmitted, and Cancel has no action.
		Dictionary<string, Action<string>> buttons = new Dictionary<string, Action<string>>();
		buttons.Add("Send", PrivateMessageTextSubmitted);
		buttons.Add("Cancel", null);
		
		iTextInputDialogue.ShowTextInputDialogue("Message to " + cachedPlayer.DisplayName + ":", buttons);
	}
	
	void PrivateMessageTextSubmitted(string messageText)
	{
		if(cachedPlayer == null) 
			return;
		
		Account.SendPrivateMessage(cachedPlayer.AccountID, messageText);
	}
} 
