/*
 * Fills one row for a message this account sent. The recipient's name comes from the friend list,
 * or is "Unknown", and is shown after "@" up to any '#'. The message text and local timestamp
 * follow, and then the parent grid is flagged to lay out again.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.Social.Models;
using UnityEngine;

public class iReplyMessage : MonoBehaviour
{
	public UILabel User;
	public UILabel Message;
	public UILabel Timestamp;

	[HideInInspector]
	public string messageId;

	public void Set (GameMessage message)
	{
		if (message == null) {
			return;
		}
		
		this.messageId = message.MessageId;

		string destinationName = "Unknown";
		
		// A recipient who is not in the friend list, or whose entry is null, stays "Unknown".
		if (Account.FriendList.ContainsKey (message.DestinationId)) {
			Friendship friend = Account.FriendList[message.DestinationId];
			if (friend != null) {
				destinationName = friend.DisplayName;
			}
		}
		
		if (this.User != null) {
			this.User.text = "@" + destinationName.Split ('#') [0];
		}
		
		if (this.Message != null) {
			this.Message.text = message.Message;
		}
		
		if (this.Timestamp != null) {
			this.Timestamp.text = message.Timestamp.ToLocalTime ().ToShortDateString () + " " + message.Timestamp.ToLocalTime ().ToShortTimeString ();
		}

		nui_AutoSizedGridOrdered nu = this.transform.parent.GetComponent<nui_AutoSizedGridOrdered> ();

		if (nu != null) {
			nu.repositionNow = true;
		}
	}
}
