/*
 * Displays one public chat message and, when another player's message is pressed, opens a context
 * menu of actions against its sender. Only the message ID is kept, and OnPress and each action
 * handler look it up again in Account.ChatLog, stopping if the entry is gone or null. Which
 * options appear depends on registration, moderator or admin rights, the sender's friend list
 * entry and whether a battle manager exists. Messaging opens a text dialogue whose Send button
 * calls PrivateMessageTextSubmitted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.Social.Models;

public class ChatMenu_ChatMessage : MonoBehaviour
{
    public Image Hitbox;
    public LocalizedText User;
    public LocalizedText Message;
    public LocalizedText Timestamp;

    private long messageId;

    public void Set(ChatMessage message)
    {
        if (message == null) { return; }

        messageId = message.MessageId;

        // The local player's own messages get a transparent hitbox and a pale green name, while
        // other players' messages get an opaque hitbox.
        if (message.SourceId == Account.AccountID)
        {
            DisplayUtils.SetAlpha(Hitbox, 0f);
            User.SetText("<color=#ccffccff>{0}</color>:", message.SourceNameLanguageId, message.SourceName);
        }
        else
        {
            DisplayUtils.SetAlpha(Hitbox, 1f);
            User.SetText("{0}:", message.SourceNameLanguageId, message.SourceName);
        }

        Timestamp.SetText(DataUtils.AutoConvertTimeToDate(message.Timestamp));
        Message.SetText(message.Message, message.MessageLanguageId);
    }

    public void OnPress()
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var friend = Account.ChatLog[messageId];

        if (friend == null) { return; }
        // Pressing one's own message opens no menu.
        if (friend.SourceId == Account.AccountID) { return; }

        var options = new List<iContextMenuData>();

        // Unregistered players get only the duel option, when allowed, and the report option.
        if (AuthManager.IsRegistered)
        {
            if (AuthManager.IsModOrAdmin)
            {
                options.Add(new iContextMenuData(Localization.GetString(2239), SendAdminChestPressed, iContextMenuData.Types.Positive));
            }

            if (Account.FriendList.ContainsKey(friend.SourceId))
            {
                var plInfo = Account.FriendList[friend.SourceId];

                // Friend and IgnoreMute entries allow messaging and gifts, while other friendship
                // types listed here get neither and no add-friend entry either.
                if (AuthManager.IsModOrAdmin || plInfo.FriendshipType == FriendshipTypes.Friend || plInfo.FriendshipType == FriendshipTypes.IgnoreMute)
                {
                    options.Add(new iContextMenuData(Localization.GetString(2240), SendMessagePressed, iContextMenuData.Types.Positive));
                    // The gift option is still listed when no gift chest is available, but as
                    // disabled.
                    options.Add(new iContextMenuData(Localization.GetString(3678), SendGiftChestPressed, Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled));
                }
            }
            else
            {
                // For senders missing from the friend list, moderators and admins may message and
                // gift them, and any registered player may send a friend request.
                if (AuthManager.IsModOrAdmin)
                {
                    options.Add(new iContextMenuData(Localization.GetString(2240), SendMessagePressed, iContextMenuData.Types.Positive));
                    options.Add(new iContextMenuData(Localization.GetString(3678), SendGiftChestPressed, Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled));
                }

                options.Add(new iContextMenuData(Localization.GetString(2242), AddFriendPressed, iContextMenuData.Types.Positive));
            }
        }
        
        // Duels are offered only while no BattleManager instance exists.
        if(BattleManager.Instance == null)
        {
            options.Add(new iContextMenuData(Localization.GetString(2243), RequestDuelPressed, iContextMenuData.Types.Positive));
        }

        // The report option is added in every case, marked Negative.
        options.Add(new iContextMenuData(Localization.GetString(2244), ReportAbusePressed, iContextMenuData.Types.Negative));

        iContextMenu.Show(Message.cachedTransform.position, null, options.ToArray(), OnContextMenuDismissed);
    }

    /// <summary>
    /// Dismissing the menu takes no action.
    /// </summary>
    private void OnContextMenuDismissed()
    {
    }

    /// <summary>
    /// Requests barracks data for the sender of the logged message.
    /// </summary>
    private void ViewBarracksPressed(object target)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }

        GameOperations.RequestBarracksDataForAccount(account.SourceId);
    }
    private void AddFriendPressed(object target)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }

        // The request type is set first, so it is already in place when SendFriendRequest runs.
        Account.ActiveFriendshipRequestType = Account.FriendRequestTypes.CONTEXTUAL;
        Account.SendFriendRequest(account.SourceId);
    }
    private void RequestDuelPressed(object target)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }

        GameOperations.RequestDuel(new DuelRequestModel() { DuelStatus = DuelStates.Requested, SourceID = Account.AccountID, SourceName = Account.DisplayName, SourceLanguageId = Account.DisplayNameLanguageId, TargetID = account.SourceId, TargetName =  account.SourceName, TargetLanguageId = account.SourceNameLanguageId });
        // The chat menu is hidden once the duel request has been sent.
        ChatMenu.Hide();
    }
    private void ReportAbusePressed(object target)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }

        Account.ReportAbuse(account.SourceId);
    }
    private void SendMessagePressed(object target)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }
        // The self-check is repeated against the current log entry, which may differ from the one
        // seen when the menu opened.
        if (account.SourceId == Account.AccountID) { return; }

        var options = new Dictionary<string, Action<string>>();

        // Send passes the typed text to PrivateMessageTextSubmitted, and Cancel has no handler.
        options.Add(Localization.GetString(Localization.CommonStrings.Send), PrivateMessageTextSubmitted);
        options.Add(Localization.GetString(Localization.CommonStrings.Cancel), null);

        TextInputDialogue.ShowTextInputDialogue(Localization.GetString(2247), Localization.GetString(2248), options);
    }
    /// <summary>
    /// Runs after the dialogue closes, so the log entry is read again and the self-check repeated
    /// before the message is sent.
    /// </summary>
    private void PrivateMessageTextSubmitted(string messageText)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }
        if (account.SourceId == Account.AccountID) { return; }

        Account.SendPrivateMessage(account.SourceId, messageText);
    }
    private void SendGiftChestPressed(object target)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }

        Account.SendGiftChest(account.SourceId);
    }
    /// <summary>
    /// OnPress offers this option only to moderators and admins.
    /// </summary>
    private void SendAdminChestPressed(object target)
    {
        if (!Account.ChatLog.ContainsKey(messageId)) { return; }

        var account = Account.ChatLog[messageId];

        if (account == null) { return; }

        Account.SendAdminChest(account.SourceId);
    }
}
