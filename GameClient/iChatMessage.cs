/*
 * Shows one chat message in a list and, on a short tap on another account's message, opens a
 * context menu whose entries depend on whether this account is registered and on its friendship
 * with the sender. Each instance keeps only the message id and looks the message up again in
 * Account.ChatLog whenever an action runs, so an action does nothing once that entry is gone. A
 * static list of live instances lets the shared dismiss handler restore the icon on every listed
 * message. Set must run before taps are handled, because messageId is only assigned there.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using TorlaNex.Social.Models;

public class iChatMessage : iButton
{
    /// <summary>
    /// Holds every instance whose Set ran with a non-null message; OnDestroy takes each one out
    /// again, so the static dismiss handler only walks messages still on screen.
    /// </summary>
    static List<iChatMessage> ActiveMessages = new List<iChatMessage>();

    public UILabel User;
    public UILabel Message;
    public UILabel Timestamp;
    public UISprite Background;
    public UISprite Icon;

    /// <summary>
    /// Key into Account.ChatLog; the message itself is not kept, so every handler re-reads the
    /// current log entry.
    /// </summary>
    private long messageId;

    /// <summary>
    /// Time of the press-down, compared against the release time to tell a tap from a hold.
    /// </summary>
    private DateTime onTapTime;

	public void Set(ChatMessage message)
	{
		// A null message leaves this instance unregistered and its labels unchanged.
		if (message == null)
			return;

        messageId = message.MessageId;

        ActiveMessages.Add(this);

        if (User != null)
        {
            // Keeps only the text before the first '#', so "abc#12" shows "abc"; a name with no
            // '#' shows whole.
            User.text = message.SourceName.Split(new string[] { "#" }, StringSplitOptions.None)[0];
        }

        if (Message != null)
        {
            Message.text = message.Message;
        }

        if (Timestamp != null)
        {
            // Converted to local time and shown as short date, a space, then short time.
            Timestamp.text = message.Timestamp.ToLocalTime().ToShortDateString() + " " + message.Timestamp.ToLocalTime().ToShortTimeString();
        }

        // Messages from this account hide the icon; OnPress and the dismiss handler also skip
        // them, so the icon stays hidden.
        if (message.SourceId == Account.AccountID)
        {
            Icon.alpha = 0f;
        }

		// Asks the ordered grid on the parent to lay its children out again now that this entry
		// has content.
		var grid = this.transform.parent.GetComponent<nui_AutoSizedGridOrdered>();
		if (grid != null)
			grid.repositionNow = true;
	}

    private void OnDestroy()
    {
        if (ActiveMessages.Contains(this))
        {
            ActiveMessages.Remove(this);
        }
    }

    public override void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // Press-down only records the time; the release decides whether this was a tap.
            onTapTime = ServerTime.Now;
            return;
        }

        // A release 0.15 s after the press counts as a tap, while a release after 0.3 s is a hold
        // and is ignored.
        var delta = ServerTime.Now - onTapTime;
        // If we held the button pressed for more than 200ms, then ignore the click DO NOTHING
        if (delta.TotalSeconds > 0.2f) return;

        // HANDLE CLICK
        Icon.alpha = 0f;

        // The icon was hidden just above; the dismiss handler and each menu action set it back to
        // full alpha.
        if (!Account.ChatLog.ContainsKey(messageId)) return;
        
        var message = Account.ChatLog[messageId];
        if (message == null) return;

        if (message.SourceId == Account.AccountID) return;

        // Unregistered accounts get only the duel and ignore entries; "Ignore User" runs
        // ReportAbusePressed.
        if (!AuthManager.IsRegistered)
        {
            iContextMenu.Show(Icon.cachedTransform.position,
                      null,
                      new iContextMenuData[]
                      {
                          new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive),
                          new iContextMenuData("Ignore User", ReportAbusePressed, iContextMenuData.Types.Negative)
                      },
                      OnContextMenuDismissed);
        }
        else if (Account.FriendList.ContainsKey(message.SourceId))
        {
            Friendship f = Account.FriendList[message.SourceId];
            // Only Online or Offline friendships get the full menu; any other friendship type in
            // FriendList gets the short one.
            if (f.FriendshipType == FriendshipTypes.Online || f.FriendshipType == FriendshipTypes.Offline)
            {
                // The gift entry is still listed when no gift chest is available, only marked
                // Negative instead of Positive.
                iContextMenu.Show(Icon.cachedTransform.position,
                          null,
                          new iContextMenuData[]
                          {
                              new iContextMenuData("Send Message", SendMessagePressed, iContextMenuData.Types.Positive),
                              new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive),
                              new iContextMenuData("Gift Chest!", SendGiftChest, !Account.account.GiftChestAvailable ?
                                                              iContextMenuData.Types.Negative : iContextMenuData.Types.Positive),
                              new iContextMenuData("Ignore User", ReportAbusePressed, iContextMenuData.Types.Negative)
                          },
                          OnContextMenuDismissed);
            }
            else
            {
                iContextMenu.Show(Icon.cachedTransform.position,
                          null,
                          new iContextMenuData[]
                          {
                              new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive),
                              new iContextMenuData("Ignore User", ReportAbusePressed, iContextMenuData.Types.Negative)
                          },
                          OnContextMenuDismissed);
            }
        }
        else
        {
            // Senders not in FriendList are offered a friend request first.
            iContextMenu.Show(Icon.cachedTransform.position,
                      null,
                      new iContextMenuData[]
                      {
                          new iContextMenuData("Add to friends!", AddFriendPressed, iContextMenuData.Types.Positive),
                          new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive),
                          new iContextMenuData("Ignore User", ReportAbusePressed, iContextMenuData.Types.Negative)
                      },
                      OnContextMenuDismissed);
        }
    }

    /// <summary>
    /// Static so the same handler serves every instance; it restores the icon on all listed
    /// messages from other accounts, not only the one tapped.
    /// </summary>
    private static void OnContextMenuDismissed()
    {
        foreach (var message in ActiveMessages)
        {
            if (message == null) continue;
            if (Account.ChatLog.ContainsKey(message.messageId) == false) continue;
            if (Account.ChatLog[message.messageId].SourceId == Account.AccountID) continue;

            message.Icon.alpha = 1f;
        }
    }

    private void ViewBarracksPressed(object target)
    {
        Icon.alpha = 1f;

        if (!Account.ChatLog.ContainsKey(messageId)) return;

        var message = Account.ChatLog[messageId];
        if (message == null) return;

        GameOperations.RequestBarracksDataForAccount(message.SourceId);
    }

    private void AddFriendPressed(object target)
    {
        Icon.alpha = 1f;

        if (!Account.ChatLog.ContainsKey(messageId)) return;

        var message = Account.ChatLog[messageId];
        if (message == null) return;

        // The request type is set before sending so the friend request is marked as coming from
        // this contextual menu.
        Account.ActiveFriendshipRequestType = Account.FriendRequestTypes.CONTEXTUAL;
        Account.SendFriendRequest(message.SourceId);
    }

    private void RequestDuelPressed(object target)
    {
        Icon.alpha = 1f;

        if (!Account.ChatLog.ContainsKey(messageId)) return;

        var message = Account.ChatLog[messageId];
        if (message == null) return;

        // The duel starts as Pending, with this account as source and the message's sender as
        // target.
        GameOperations.RequestDuel(new DuelRequestModel
                                   {
                                       DuelStatus = DuelStates.Pending,
                                       SourceID = Account.AccountID,
                                       SourceName = Account.DisplayName,
                                       TargetID = message.SourceId,
                                       TargetName = message.SourceName
                                   });
    }

    private void ReportAbusePressed(object target)
    {
        Icon.alpha = 1f;

        if (!Account.ChatLog.ContainsKey(messageId)) return;

        var message = Account.ChatLog[messageId];
        if (message == null) return;

        Account.ReportAbuse(message.SourceId);
    }

    private void SendMessagePressed(object target)
    {
        Icon.alpha = 1f;

        if (!Account.ChatLog.ContainsKey(messageId)) return;

        var message = Account.ChatLog[messageId];
        if (message == null) return;

        if (message.SourceId == Account.AccountID) return;


        // Send passes the typed text to PrivateMessageTextSubmitted; Cancel has no callback.
        var buttons = new System.Collections.Generic.Dictionary<string, Action<string>>();
        buttons.Add("Send", PrivateMessageTextSubmitted);
        buttons.Add("Cancel", null);
        iTextInputDialogue.ShowTextInputDialogue("Message to " + message.SourceName + ":", buttons);
    }

    /// <summary>
    /// The log entry and sender are checked again because the chat log can change while the
    /// dialogue is open.
    /// </summary>
    private void PrivateMessageTextSubmitted(string messageText)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) return;

        var message = Account.ChatLog[messageId];
        if (message == null) return;

        if (message.SourceId == Account.AccountID) return;

        Account.SendPrivateMessage(message.SourceId, messageText);
    }

    private void SendGiftChest(object target)
    {
        Icon.alpha = 1f;

        if (!Account.ChatLog.ContainsKey(messageId)) return;

        var message = Account.ChatLog[messageId];
        if (message == null) return;

        Account.SendGiftChest(message.SourceId);
    }
}
