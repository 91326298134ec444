/*
 * Fills one friend-list row from a Friendship and opens a context menu of social actions when the
 * row is tapped. Set caches only the friend's account ID and relationship type. OnTapped and each
 * menu or dialog callback use that ID to fetch the current entry from Account.FriendList again. If
 * the entry has gone or is null, the action quietly does nothing. The menu's contents follow the
 * cached type, the caller's mod or admin rights, the friend's online state and whether a battle
 * instance exists. The icon is dimmed while the menu is open and restored when it is dismissed.
 */
using UnityEngine;
using System.Collections.Generic;

using TorlaNex.Social.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using UnityEngine.UI;


public class SocialMenu_FriendNode : MonoBehaviour
{
	#region Variables
	// display only
	public LocalizedText Name;
	public LocalizedText Trophies;
	public LocalizedText StatusText;

	public Image Status;
	public Image Icon;
	public RawImage BattleFlag;

	/// <summary>
	/// Account ID saved by Set; every handler uses it as the key into Account.FriendList instead of
	/// holding on to the Friendship object.
	/// </summary>
	private int friendId;
	/// <summary>
	/// Relationship type as it was at the last Set; OnTapped builds the menu from this, not from
	/// the list's current entry.
	/// </summary>
	private FriendshipTypes friendType;

	#endregion
	
	#region Public APIs
	public void Set(Friendship friend)
	{
		// A null friend leaves every field and label exactly as the previous Set left them.
		if (friend == null) return;
		
		friendId = friend.AccountID;
		friendType = friend.FriendshipType;
		
		// Only the text before the first '#' is shown, so "Ann#123" displays as "Ann"; a name
		// without '#' is shown whole.
		Name.SetText(friend.DisplayName.Split('#')[0], friend.DisplayNameLanguageId);
		Status.enabled = friend.IsOnline;
		
		// Without stats the trophy label shows " --- " and the battle flag is not touched, so a
		// reused row keeps its previous flag image.
		if (friend.Stats != null)
		{
			Trophies.SetText(friend.Stats.Trophies.ToString());
			DisplayUtils.SetBattleFlagIcon(friend.Stats.BattleFlagID, BattleFlag);
		}
		else
		{
			Trophies.SetText(" --- ");
		}
		
		// The numbers passed to SetText are localized string IDs; a type not matched here leaves
		// StatusText unchanged.
		switch (friend.FriendshipType)
		{
		case global::TorlaNex.Social.Models.FriendshipTypes.RequestReceived:
			StatusText.SetText(2318);
			break;
		case global::TorlaNex.Social.Models.FriendshipTypes.RequestSent:
			StatusText.SetText(1005);
			break;
		case global::TorlaNex.Social.Models.FriendshipTypes.Friend:
		case global::TorlaNex.Social.Models.FriendshipTypes.ModFriend:
			// For an offline friend with stats, mods and admins get a status text that takes the
			// days elapsed since Stats.LastUpdate as an argument; other users get only the online
			// or offline text.
			if (AuthManager.IsModOrAdmin)
			{
				if (friend.IsOnline)
				{
					StatusText.SetText(2320);
				}
				else if (friend.Stats != null)
				{
					StatusText.SetText(2321, 0, friend.Stats.LastUpdate.DaysElapsedString());
				}
				else
				{
					StatusText.SetText(2322);
				}
			}
			else
			{
				if (friend.IsOnline)
				{
					StatusText.SetText(2320);
				}
				else
				{
					StatusText.SetText(2322);
				}
			}
			break;
		case global::TorlaNex.Social.Models.FriendshipTypes.Ignored:
			StatusText.SetText(2323);
			break;
		}
	}
	
	public void OnTapped()
	{
		// The icon stays hidden while the menu is open; OnContextMenuDismissed sets it back to
		// full alpha.
		DisplayUtils.SetAlpha(Icon, 0.0F);
		
		Friendship friend;
		// A friend missing from the list or stored as null opens no menu.
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		List<iContextMenuData> options = new List<iContextMenuData>();
		
		// Options appear in the order they are added, so the admin chest entry, when present,
		// comes first.
		if (friendType == FriendshipTypes.Friend)
		{
			// show full context menu
			if(AuthManager.IsModOrAdmin) options.Add(new iContextMenuData(Localization.GetString(2239), SendAdminChest, iContextMenuData.Types.Positive));
			options.Add(new iContextMenuData(Localization.GetString(2240), SendMessagePressed, iContextMenuData.Types.Positive));
			// The gift chest entry is always listed for friends, but it is marked Disabled when
			// the account has no gift chest available.
			options.Add(new iContextMenuData(Localization.GetString(3678), SendGiftChest, Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled));
			// A duel is offered only while the friend is online and no BattleManager instance
			// exists.
			if (friend.IsOnline && BattleManager.Instance == null) options.Add(new iContextMenuData(Localization.GetString(2243), RequestDuelPressed, iContextMenuData.Types.Positive));
			options.Add(new iContextMenuData(Localization.GetString(1013), RemoveFriendPressed, iContextMenuData.Types.Negative));
		}
		else if (friendType == FriendshipTypes.ModFriend)
		{
			// The ModFriend menu matches the Friend menu except that it has no remove option.
			if(AuthManager.IsModOrAdmin) options.Add(new iContextMenuData(Localization.GetString(2239), SendAdminChest, iContextMenuData.Types.Positive));
			options.Add(new iContextMenuData(Localization.GetString(2240), SendMessagePressed, iContextMenuData.Types.Positive));
			options.Add(new iContextMenuData(Localization.GetString(3678), SendGiftChest, Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled));
			if (friend.IsOnline && BattleManager.Instance == null) options.Add(new iContextMenuData(Localization.GetString(2243), RequestDuelPressed, iContextMenuData.Types.Positive));
		}
		else if (friendType == FriendshipTypes.Ignored)
		{
			// show abbreviated
			options.Add(new iContextMenuData(Localization.GetString(1014), StopIgnoringPressed, iContextMenuData.Types.Positive));
		}
		else if (friendType == FriendshipTypes.RequestReceived)
		{
			options.Add(new iContextMenuData(Localization.GetString(3946), AcceptPendingRequestPressed, iContextMenuData.Types.Positive));
			options.Add(new iContextMenuData(Localization.GetString(1016), RejectPendingRequestPressed, iContextMenuData.Types.Negative));
		}
		else if (friendType == FriendshipTypes.RequestSent)
		{
			options.Add(new iContextMenuData(Localization.GetString(Localization.CommonStrings.Cancel), CancelPendingRequestPressed, iContextMenuData.Types.Negative));
		}
		
		// The menu opens at the icon's position, and OnContextMenuDismissed runs when it closes.
		iContextMenu.Show(Icon.rectTransform.position, null, options.ToArray(), OnContextMenuDismissed);
	}

	#endregion
	
	#region Private Contextual Button Handling

	private void OnContextMenuDismissed()
	{
		// The row may have lost its icon by the time the menu closes, so the alpha is only
		// restored when Icon is still there.
		if (Icon != null)
		{
			DisplayUtils.SetAlpha(Icon, 1.0F);
		}
	}

	private void SendMessagePressed(object target)
	{
		// Text Field Confirmation -> Submit
		Friendship friend;
		// Every handler looks the friend up again, because the list can change between opening the
		// menu and pressing an option.
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Dictionary<string, System.Action<string>> buttonPairs = new Dictionary<string, System.Action<string>>();

		// The Send button passes the typed text to PrivateMessageTextSubmitted; the Cancel button
		// has no callback.
		buttonPairs.Add(Localization.GetString(Localization.CommonStrings.Send), PrivateMessageTextSubmitted);
		buttonPairs.Add(Localization.GetString(Localization.CommonStrings.Cancel), null);

		TextInputDialogue.ShowTextInputDialogue(Localization.GetString(2247), Localization.GetString(2248), buttonPairs);
	}
	
	private void PrivateMessageTextSubmitted(string messageText)
	{
		// This is the callback for the input dialogue.
		
		Friendship friend;
		// The friend is looked up again because the list can change while the input dialog is
		// open.
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;

		Account.SendPrivateMessage(friend.AccountID, messageText);
	}
	
	private void RequestDuelPressed(object target)
	{
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;

		// TargetName carries the full DisplayName, including any '#' suffix that the row label
		// hides.
		GameOperations.RequestDuel(new DuelRequestModel()
		{
			DuelStatus = DuelStates.Requested,
			SourceID = Account.AccountID,
			SourceName = Account.DisplayName,
			SourceLanguageId = Account.DisplayNameLanguageId,
			TargetID = friend.AccountID,
			TargetName = friend.DisplayName,
			TargetLanguageId = friend.DisplayNameLanguageId
		});
	}
	
	private void RemoveFriendPressed(object target)
	{
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Dictionary<string, System.Action> buttonPairs = new Dictionary<string, System.Action>();
		// Only the Yes button leads on to RemoveFriendConfirmed; the No button has no callback.
		buttonPairs.Add(Localization.GetString(Localization.CommonStrings.Yes), RemoveFriendConfirmed);
		buttonPairs.Add(Localization.GetString(Localization.CommonStrings.No), null);
		
		ModalAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.Are_you_sure), Localization.GetString(2251), buttonPairs);
	}
	
	private void RemoveFriendConfirmed()
	{
		Friendship friend;
		// The friend is looked up again after the confirmation, because the entry can disappear
		// while the alert is open.
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Account.RemoveFriend(friend.AccountID);
	}
	
	private void CancelPendingRequestPressed(object target)
	{
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Account.CancelFriendRequest(friend.AccountID);
	}
	
	private void AcceptPendingRequestPressed(object target)
	{
		
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		// The social menu's shared SelectedType is switched to Friend before the accept call is
		// made.
		SocialMenu.SelectedType = FriendshipTypes.Friend;
		Account.AcceptFriendRequest(friend.AccountID);
	}
	
	private void RejectPendingRequestPressed(object target)
	{
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Account.RejectFriendRequest(friend.AccountID);
	}
	
	private void StopIgnoringPressed(object target)
	{
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Account.StopIgnoringAccount(friend.AccountID);
	}
	
	private void SendGiftChest(object target)
	{
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Account.SendGiftChest(friend.AccountID);
	}
	
	private void SendAdminChest(object target)
	{
		Friendship friend;
		if (!Account.FriendList.ContainsKey(friendId)) return;
		else friend = Account.FriendList[friendId];
		if (friend == null) return;
		
		Account.SendAdminChest(friend.AccountID);
	}
	#endregion
}
