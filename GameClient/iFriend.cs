using System.Collections.Generic;
using UnityEngine;
using TorlaNex.Social.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// One row of the social menu's friend lists. A tap opens a context menu of the actions that suit
/// the friendship: for a friend the admin chest (staff only), message, gift chest, duel and
/// removal; answer or cancel a request; stop ignoring.
/// </summary>
public class iFriend : iButton
{
	public UILabel Name;
	public UILabel Trophies;
	public UISprite Status;
	public UISprite BattleFlag;
	public UISprite Icon;

	/// <summary>
	/// Only the id is kept; every action looks the friend up again in Account.FriendList.
	/// </summary>
	private int friendId;

	public void Set(Friendship friend)
	{
		if (friend == null) return;

		friendId = friend.AccountID;

		Name.text = friend.DisplayName.Split('#')[0];
		Status.enabled = friend.IsOnline;

		if (friend.Stats != null)
		{
			Trophies.text = friend.Stats.Trophies.ToString();
			DisplayUtils.SetBattleFlagIcon(friend.Stats.BattleFlagID, BattleFlag);
		}
		else
		{
			Trophies.text = " --- ";
		}
	}

	/// <summary>
	/// Acts on the release only; the press itself does nothing.
	/// </summary>
	public override void OnPress(bool isPressed)
	{
		if (isPressed) return;

		Friendship friend = GetFriend();
		if (friend == null) return;

		var options = new List<iContextMenuData>();

		switch (friend.FriendshipType)
		{
			case FriendshipTypes.Friend:
				if (AuthManager.IsModOrAdmin)
				{
					options.Add(new iContextMenuData("Send Admin Chest", SendAdminChestPressed, iContextMenuData.Types.Positive));
				}
				options.Add(new iContextMenuData("Send Message", SendMessagePressed, iContextMenuData.Types.Positive));
				// Listed always; disabled while no gift chest is available.
				options.Add(new iContextMenuData("Gift Chest!", SendGiftChestPressed, Account.account.GiftChestAvailable ? iContextMenuData.Types.Positive : iContextMenuData.Types.Disabled));
				// A duel needs the friend online and no battle in progress.
				if (friend.IsOnline && BattleManager.Instance == null)
				{
					options.Add(new iContextMenuData("Request Duel", RequestDuelPressed, iContextMenuData.Types.Positive));
				}
				options.Add(new iContextMenuData("Remove Friend", RemoveFriendPressed, iContextMenuData.Types.Negative));
				break;
			case FriendshipTypes.FriendRequest:
				options.Add(new iContextMenuData("Accept", AcceptPressed, iContextMenuData.Types.Positive));
				options.Add(new iContextMenuData("Reject", RejectPressed, iContextMenuData.Types.Negative));
				break;
			case FriendshipTypes.FriendRequestSent:
				options.Add(new iContextMenuData("Cancel Request", CancelPressed, iContextMenuData.Types.Negative));
				break;
			case FriendshipTypes.Ignored:
				options.Add(new iContextMenuData("Stop Ignoring", StopIgnoringPressed, iContextMenuData.Types.Positive));
				break;
		}

		if (options.Count == 0) return;

		iContextMenu.Show(Icon.cachedTransform.position, null, options.ToArray());
	}

	private Friendship GetFriend()
	{
		return Account.FriendList.ContainsKey(friendId) ? Account.FriendList[friendId] : null;
	}

	private void RequestDuelPressed(object target)
	{
		Friendship friend = GetFriend();
		if (friend == null) return;

		GameOperations.RequestDuel(new DuelRequestModel {
			DuelStatus = DuelStates.Requested,
			SourceID = Account.AccountID,
			SourceName = Account.DisplayName,
			SourceLanguageId = Account.DisplayNameLanguageId,
			TargetID = friend.AccountID,
			TargetName = friend.DisplayName,
			TargetLanguageId = friend.DisplayNameLanguageId });
	}

	/// <summary>
	/// Asks for the text; the dialogue's Send hands it to Account.SendPrivateMessage.
	/// </summary>
	private void SendMessagePressed(object target)
	{
		Friendship friend = GetFriend();
		if (friend == null) return;

		var buttons = new Dictionary<string, System.Action<string>>();
		buttons.Add("Send", PrivateMessageTextSubmitted);
		buttons.Add("Cancel", null);
		iTextInputDialogue.ShowTextInputDialogue("Message to " + friend.DisplayName.Split('#')[0] + ":", buttons);
	}

	private void PrivateMessageTextSubmitted(string messageText)
	{
		if (GetFriend() != null) Account.SendPrivateMessage(friendId, messageText);
	}

	private void SendAdminChestPressed(object target)
	{
		if (GetFriend() != null) Account.SendAdminChest(friendId);
	}

	private void SendGiftChestPressed(object target)
	{
		if (GetFriend() != null) Account.SendGiftChest(friendId);
	}

	private void RemoveFriendPressed(object target)
	{
		if (GetFriend() != null) Account.RemoveFriend(friendId);
	}

	private void AcceptPressed(object target)
	{
		if (GetFriend() != null) Account.AcceptFriendRequest(friendId);
	}

	private void RejectPressed(object target)
	{
		if (GetFriend() != null) Account.RejectFriendRequest(friendId);
	}

	private void CancelPressed(object target)
	{
		if (GetFriend() != null) Account.CancelFriendRequest(friendId);
	}

	private void StopIgnoringPressed(object target)
	{
		if (GetFriend() != null) Account.StopIgnoringAccount(friendId);
	}
}
