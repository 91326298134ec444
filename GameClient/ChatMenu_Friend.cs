/*
 * Turns one Friendship into a friend-list row and its press into friend actions. Set keeps the
 * account ID and the type name and fills the name and info text by type. OnPress builds a context
 * menu from the kept type, the caller's mod or admin role, the friend's online state and whether a
 * battle is running. Each menu entry calls a handler that looks the friend up again in
 * Account.FriendList by ID and passes its AccountID to an Account or GameOperations call. Until
 * Set has run, friendType is null, so no branch in OnPress matches and any menu it shows is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.Social.Models;

/// <summary>
/// One entry in the friend list. Set captures the friendship type, and OnPress builds its menu from
/// that captured type, not from the current list entry.
/// </summary>
public class ChatMenu_Friend : MonoBehaviour
{
    public LocalizedText Name;
    /// <summary>
    /// Filled in Set with a status text chosen by friendship type.
    /// </summary>
    public LocalizedText Info;

    public Image Status;

    /// <summary>
    /// Only its position is used, as the point where OnPress opens the context menu.
    /// </summary>
    public Transform ContextMenu;

    /// <summary>
    /// Key into Account.FriendList for OnPress and every handler; it stays 0 until Set runs with a
    /// non-null friend.
    /// </summary>
    private int friendId;
    /// <summary>
    /// Stored as the enum name and compared with ToString() of each FriendshipTypes value in
    /// OnPress.
    /// </summary>
    private string friendType;

    /// <summary>
    /// A null friend returns early and keeps the previous ID, type and texts. The type is read only
    /// here, so a later change in the list shows only after Set is called again.
    /// </summary>
    public void Set(Friendship friend)
    {
        if (friend == null) { return; }

        friendId = friend.AccountID;
        friendType = friend.FriendshipType.ToString();

        // Only the part before the first '#' is shown, so "Name#1234" displays as "Name".
        Name.SetText(friend.DisplayName.Split('#')[0], friend.DisplayNameLanguageId);

        // A type with no case here leaves Info showing whatever it showed before.
        switch(friend.FriendshipType)
        {
            case FriendshipTypes.PendingIncoming:
                {
                    Info.SetText(1004);
                    break;
                }
            case FriendshipTypes.PendingOutgoing:
                {
                    Info.SetText(1005);
                    break;
                }
            case FriendshipTypes.Friend:
            case FriendshipTypes.IgnoreMute:
                {
                    // For an offline friend, mods and admins see the days since Stats.LastUpdate,
                    // and other players see a fixed string.
                    if(AuthManager.IsModOrAdmin)
                    {
                        if(friend.IsOnline)
                        {
                            Info.SetText(1006);
                        }
                        else
                        {
                            // Wraps the elapsed-days string in grey colour markup before it is
                            // set.
                            Info.SetText(string.Format("<color=#bbbbbbff>{0}</color>", DataUtils.DaysElapsedString(friend.Stats.LastUpdate)));
                        }
                    }
                    else
                    {
                        if(friend.IsOnline)
                        {
                            Info.SetText(1006);
                        }
                        else
                        {
                            Info.SetText(1007);
                        }
                    }

                    // Status is set only for Friend and IgnoreMute, and other types leave it as it
                    // was.
                    Status.enabled = friend.IsOnline;
                    break;
                }
            case FriendshipTypes.IgnoreUnmuted:
                {
                    Info.SetText(1008);
                    break;
                }
        }
    }

    public void OnPress()
    {
        // If the ID is no longer in the list, no menu opens. The live entry supplies only the ID
        // and online state, while the branch below follows the kept friendType.
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Entries appear in the menu in the order they are added.
        var options = new List<iContextMenuData>();

        Debug.LogFormat("Displaying Context Menu for friend [{0}]", friend.AccountID);

        // Friend and IgnoreMute get the same entries, except that only Friend can be removed.
        if (friendType == FriendshipTypes.Friend.ToString())
        {
            if (AuthManager.IsModOrAdmin)
            {
                // The admin chest entry is added first and only for mods and admins.
                options.Add(new iContextMenuData(Localization.GetString(2239), SendAdminChest, iContextMenuData.Types.Positive));
            }

            options.Add(new iContextMenuData(Localization.GetString(2240), SendMessagePressed, iContextMenuData.Types.Positive));
            // This entry is always present, and its type is Disabled when
            // Account.account.GiftChestAvailable is false.
            options.Add(new iContextMenuData(Localization.GetString(3678), SendGiftChest, Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled));

            // A duel needs the friend to be online and no battle in progress.
            if(friend.IsOnline && BattleManager.Instance == null)
            {
                options.Add(new iContextMenuData(Localization.GetString(2243), RequestDuelPressed, iContextMenuData.Types.Positive));
            }

            // Remove is added last, as the only Negative entry in this branch.
            options.Add(new iContextMenuData(Localization.GetString(1013), RemoveFriendPressed, iContextMenuData.Types.Negative));
        }
        else if(friendType == FriendshipTypes.IgnoreMute.ToString())
        {
            if (AuthManager.IsModOrAdmin)
            {
                options.Add(new iContextMenuData(Localization.GetString(2239), SendAdminChest, iContextMenuData.Types.Positive));
            }

            options.Add(new iContextMenuData(Localization.GetString(2240), SendMessagePressed, iContextMenuData.Types.Positive));
            options.Add(new iContextMenuData(Localization.GetString(3678), SendGiftChest, Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled));

            if (friend.IsOnline && BattleManager.Instance == null)
            {
                options.Add(new iContextMenuData(Localization.GetString(2243), RequestDuelPressed, iContextMenuData.Types.Positive));
            }
        }
        else if (friendType == FriendshipTypes.IgnoreUnmuted.ToString())
        {
            // An ignored, unmuted entry offers only the stop-ignoring action.
            options.Add(new iContextMenuData(Localization.GetString(1014), StopIgnoringPressed, iContextMenuData.Types.Positive));
        }
        else if (friendType == FriendshipTypes.PendingIncoming.ToString())
        {
            // Accept is Positive and reject is Negative, in that order.
            options.Add(new iContextMenuData(Localization.GetString(3946), AcceptPendingRequestPressed, iContextMenuData.Types.Positive));
            options.Add(new iContextMenuData(Localization.GetString(1016), RejectPendingRequestPressed, iContextMenuData.Types.Negative));
        }
        else if(friendType == FriendshipTypes.PendingOutgoing.ToString())
        {
            // The cancel entry reuses the common Cancel string as its label.
            options.Add(new iContextMenuData(Localization.GetString(Localization.CommonStrings.Cancel), CancelPendingRequestPressed, iContextMenuData.Types.Negative));
        }

        // Types not matched above get an empty menu.
        iContextMenu.Show(ContextMenu.position, null, options.ToArray(), OnContextMenuDismissed);
    }

    /// <summary>
    /// Closing the menu only writes a log line and changes no state.
    /// </summary>
    private void OnContextMenuDismissed()
    {
        Debug.LogFormat("ContextMenu dismissed");
    }

    private void SendMessagePressed(object target)
    {
        // Each handler looks the friend up again by ID and does nothing if the entry has gone.
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Send maps to PrivateMessageTextSubmitted, which gets the typed text. Cancel maps to
        // null.
        var options = new Dictionary<string, Action<string>>();

        options.Add(Localization.GetString(Localization.CommonStrings.Send), PrivateMessageTextSubmitted);
        options.Add(Localization.GetString(Localization.CommonStrings.Cancel), null);

        TextInputDialogue.ShowTextInputDialogue(Localization.GetString(2247), Localization.GetString(2248), options);
    }
    /// <summary>
    /// Looks the friend up again on submit because the list can change while the text dialogue is
    /// open.
    /// </summary>
    private void PrivateMessageTextSubmitted(string messageText)
    {
        if(!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // The target is the AccountID of the entry found now, and the text is passed on as typed.
        Account.SendPrivateMessage(friend.AccountID, messageText);
    }
    private void RequestDuelPressed(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // The local account fills the source fields and the list entry fills the target fields.
        // The status starts as Requested.
        GameOperations.RequestDuel(new DuelRequestModel() { DuelStatus = DuelStates.Requested, SourceID = Account.AccountID, SourceName = Account.DisplayName, SourceLanguageId = Account.DisplayNameLanguageId, TargetID = friend.AccountID, TargetName = friend.DisplayName, TargetLanguageId = friend.DisplayNameLanguageId});
        // Closes the chat menu after the duel request call.
        ChatMenu.Hide();
    }
    private void RemoveFriendPressed(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Removal needs a Yes on the confirmation. No maps to null and only closes it.
        var options = new Dictionary<string, Action>();

        options.Add(Localization.GetString(Localization.CommonStrings.Yes), RemoveFriendConfirmed);
        options.Add(Localization.GetString(Localization.CommonStrings.No), null);

        ModalAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.Are_you_sure), Localization.GetString(2251), options);
    }
    private void RemoveFriendConfirmed()
    {
        // Checked again because the list can change while the alert is open.
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Runs only after Yes is chosen on the alert from RemoveFriendPressed.
        Account.RemoveFriend(friend.AccountID);
    }
    private void CancelPendingRequestPressed(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Offered only for PendingOutgoing entries, through the Cancel menu entry.
        Account.CancelFriendRequest(friend.AccountID);
    }
    private void AcceptPendingRequestPressed(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Switches the social menu to Friend before the accept request is sent.
        SocialMenu.SelectedType = FriendshipTypes.Friend;
        // Offered only for PendingIncoming entries, after SocialMenu.SelectedType has been set to
        // Friend.
        Account.AcceptFriendRequest(friend.AccountID);
    }
    private void RejectPendingRequestPressed(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Offered only for PendingIncoming entries, as the Negative entry.
        Account.RejectFriendRequest(friend.AccountID);
    }
    private void StopIgnoringPressed(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // Offered only for IgnoreUnmuted entries.
        Account.StopIgnoringAccount(friend.AccountID);
    }
    private void SendGiftChest(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // GiftChestAvailable is not read here, so the only link to it is the entry type chosen
        // when the menu was built.
        Debug.LogFormat("Sending Gift Chest to [{0}]", friend.AccountID);
        Account.SendGiftChest(friend.AccountID);
    }
    private void SendAdminChest(object target)
    {
        if (!Account.FriendList.ContainsKey(friendId)) { return; }

        var friend = Account.FriendList[friendId];

        if (friend == null) { return; }

        // OnPress lists this action only for mods and admins, and the handler itself does not
        // check the role.
        Account.SendAdminChest(friend.AccountID);
    }
}
