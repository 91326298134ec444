/*
 * Renders one received private message as a tappable row. Set fills the labels and adds the row to
 * a static list of live rows, and OnDestroy takes it out again. That list lets one row reset the
 * other rows' tap timers and lets menu dismissal restore every row's icon. A short tap marks the
 * message read, hides the icon and opens a context menu. Each menu action looks the message up
 * again in Account.ChatInbox by its id and stops if the entry is gone or null, so it always acts
 * on current inbox data.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.Social.Models;
using UnityEngine;

public class iPrivateMessage : iButton
{
	public UILabel User;
	public UILabel Message;
	public UILabel Timestamp;
	public UISprite Background;
	public UISprite Icon;

	[HideInInspector]
	public string messageId;

	public void Set (GameMessage message)
	{
		if (message == null) {
			return;
		}

		this.messageId = message.MessageId;
		// Added on each call, with no check for an existing entry.
		iPrivateMessage.ActiveMessages.Add (this);

		if (this.User != null) {
			// Keeps the text before the first '#', so "Name#12" shows as "Name"; a name without
			// '#' is shown whole.
			this.User.text = message.SourceName.Split ('#') [0];
		}

		if (this.Message != null) {
			this.Message.text = message.Message;
		}

		if (this.Timestamp != null) {
			// Converted to the device's local time zone and formatted with the current culture's
			// short date and short time.
			this.Timestamp.text = message.Timestamp.ToLocalTime ().ToShortDateString () + " " + message.Timestamp.ToLocalTime ().ToShortTimeString ();
		}

		// The parent must exist; when it carries the ordered grid, the grid is flagged to lay out
		// its children again.
		nui_AutoSizedGridOrdered nu = base.transform.parent.GetComponent<nui_AutoSizedGridOrdered> ();

		if (nu != null) {
			nu.repositionNow = true;
		}
	}

	private DateTime onTapTime;

	public override void OnPress (bool isPressed)
	{
		// Runs on both press and release, setting every other live row's tap start to the current
		// server time.
		iPrivateMessage.ResetAllOtherMessageTimers (this);

		if (isPressed) {
			this.onTapTime = ServerTime.Now;
		} else {
			// A release more than 0.2 s after this row's press is ignored.
			if ((ServerTime.Now - this.onTapTime).TotalSeconds > 0.2f) {
				return;
			}
			
			this.Icon.alpha = 0f;
			Account.MarkMessageAsRead (this.messageId);
			
			// "Gift Chest!" is shown disabled when the account has no gift chest available.
			iContextMenuData[] items = {
				new iContextMenuData ("Send Reply", SendMessagePressed, iContextMenuData.Types.Positive),
				new iContextMenuData ("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive),
				new iContextMenuData ("Gift Chest!", SendGiftChest, (Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled)), 
				new iContextMenuData ("Delete Message", DeleteMessagePressed, iContextMenuData.Types.Negative)
			};
			
			// The dismissal callback is static and restores the icon on every live row, not only
			// this one.
			iContextMenu.Show (Icon.cachedTransform.position, null, items, OnContextMenuDismissed);
		}
	}

	private static List<iPrivateMessage> ActiveMessages = new List<iPrivateMessage> ();

	public static void ResetAllOtherMessageTimers (iPrivateMessage source)
	{
		foreach (var item in iPrivateMessage.ActiveMessages) {
			if (item != null && item != source) {
				item.onTapTime = ServerTime.Now;
			}
		}
	}

	private void OnDestroy ()
	{
		if (ActiveMessages.Contains (this)) {
			ActiveMessages.Remove (this);
		}
	}

	private static void OnContextMenuDismissed ()
	{
		foreach (var item in iPrivateMessage.ActiveMessages) {
			if (item != null) {
				item.Icon.alpha = 1f;
			}
		}
	}

	private void ViewBarracksPressed (object target)
	{
		this.Icon.alpha = 1f;

		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];

		if (msg == null) {
			return;
		}

		// Send Request to Server
		GameOperations.RequestBarracksDataForAccount (msg.SourceId);
	}

	private void SendMessagePressed (object target)
	{
		this.Icon.alpha = 1f;

		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];

		if (msg == null) {
			return;
		}

		// Maps each dialog button label to its callback; "Cancel" has no callback.
		Dictionary<string, Action<string>> options = new Dictionary<string, Action<string>> ();
		options.Add ("Send", PrivateMessageTextSubmitted);
		options.Add ("Cancel", null);
		
		// The dialog title uses the full sender name, including any '#' suffix.
		iTextInputDialogue.ShowTextInputDialogue ("Message to " + msg.SourceName + ":", options);
	}

	private void PrivateMessageTextSubmitted (string messageText)
	{
		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			UnityEngine.Debug.LogError ("iPrivateMessage.PrivateMessageTextSubmitted: Message no longer exists in Inbox.");
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];

		if (msg == null) {
			UnityEngine.Debug.LogError ("iPrivateMessage.PrivateMessageTextSubmitted: Message is null.");
			return;
		}

		// The reply goes to the original sender's id.
		Account.SendPrivateMessage (msg.SourceId, messageText);
	}

	private void RequestDuelPressed (object target)
	{
		this.Icon.alpha = 1f;

		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];

		if (msg == null) {
			return;
		}

		// The request starts in the Waiting state, with this account as source and the message
		// sender as target.
		TorlaNex.MightAndMayhem.Client.Models.BattleSystem.DuelRequestModel duelRequest = new TorlaNex.MightAndMayhem.Client.Models.BattleSystem.DuelRequestModel();
		duelRequest.DuelStatus = TorlaNex.MightAndMayhem.Client.Models.BattleSystem.DuelStates.Waiting;
		duelRequest.SourceID = Account.AccountID;
		duelRequest.SourceName = Account.DisplayName;
		duelRequest.TargetID = msg.SourceId;
		duelRequest.TargetName = msg.SourceName;
		GameOperations.RequestDuel (duelRequest);
	}

	private void SendGiftChest (object target)
	{
		this.Icon.alpha = 1f;

		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];
		
		if (msg == null) {
			return;
		}

		Account.SendGiftChest (msg.SourceId);
	}

	private void RemoveFriendPressed (object target)
	{
		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];
		
		if (msg == null) {
			return;
		}
		
		// The removal runs only after the "Yes!" choice, through RemoveFriendConfirmed, which
		// checks the inbox again.
		Dictionary<string, Action> options = new Dictionary<string, Action> ();
		options.Add ("Yes!", RemoveFriendConfirmed);
		options.Add ("No.", null);

		iAlert.ShowAlert ("Are you sure?", "Are you sure you want to remove " + msg.SourceName.Split ('#') [0] + " from your friends?", options);
	}
	
	private void RemoveFriendConfirmed ()
	{
		this.Icon.alpha = 1f;

		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];
		
		if (msg == null) {
			return;
		}
		
		Account.RemoveFriend (msg.SourceId);
	}

	private void DeleteMessagePressed (object target)
	{
		this.Icon.alpha = 1f;

		if (!Account.ChatInbox.ContainsKey (this.messageId)) {
			return;
		}
		GameMessage msg = Account.ChatInbox[this.messageId];
		
		if (msg == null) {
			return;
		}
		
		// Deletes by the stored id once the message is confirmed present in the inbox.
		Account.DeletePrivateMessage (this.messageId);
	}
}
