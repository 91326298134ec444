/*
 * Keeps the client's social state (public chat log, private inbox, pending gift chests and friend
 * list) in step with the server, and also drives tutorials, tokens, tips, world event waves and
 * event and encounter dialogues. The public static methods check a request against local state,
 * often update the local collections and raise the matching change event first, then pass the
 * request to GameOperations. Server replies arrive through the instance handlers that Init_Social
 * attaches and Reset_Social detaches. Those handlers write into chatLog, chatInbox, giftChests and
 * friendList and then raise events so listeners can redraw. The dialogue helpers record in
 * PlayerPrefs which event or encounter was last shown, so once-only dialogues are not repeated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;
using TorlaNex.Network.Models;

public partial class Account
{
	/// <summary>
	/// Falls back to package 1 when no account is loaded or the stored value is zero or negative;
	/// for example a stored 0 or -3 both read as 1, while 4 reads as 4.
	/// </summary>
	public static int ActiveEmotePackage
	{
		get
		{
			if (account == null || account.ActiveEmotePackage <= 0)
				return 1;
			return account.ActiveEmotePackage;
		}
	}

	/// <summary>
	/// This is what happens when a Chat message is received from the Network
	/// </summary>
	void OnChatLogReceived( List<ChatMessage> messages )
	{
		// The local log is replaced, not merged, so a message the server no longer sends
		// disappears here too. The flag is set before the rebuild, so it already reads true when
		// ChatLogReceived listeners run.
		HasReceivedChatLog = true;

		chatLog.Clear();
		foreach (ChatMessage message in messages)
		{
			// Every message is censored before it is stored, so listeners and later lookups only
			// ever see the censored text.
			message.Message = DisplayUtils.CensorMessage( message.Message );
			
			// If a MessageId repeats within one batch, the first copy is kept and later copies are
			// skipped rather than overwriting it.
			if (!chatLog.ContainsKey(message.MessageId))
			{
				chatLog.Add(message.MessageId, message);
			}
		}
		
		if (ChatLogReceived != null)
		{
			ChatLogReceived();
		}
	}

	/// <summary>
	/// A MessageId already in the log returns before censoring or raising ChatMessageReceived, so a
	/// message delivered twice, or one already in an earlier full log, is shown once.
	/// </summary>
	void OnChatMessageReceived( ChatMessage message )
	{
		if ( chatLog.ContainsKey( message.MessageId ) ) return;

		message.Message = DisplayUtils.CensorMessage( message.Message );

		chatLog.Add( message.MessageId, message );
		
		// Send out a global notification that a new message has arrived
		if ( ChatMessageReceived != null ) ChatMessageReceived( message );
	}

    /// <summary>
    /// Same replace-then-notify pattern as the chat log, applied to private GameMessage entries in
    /// chatInbox; within a batch a repeated id keeps its first copy.
    /// </summary>
    void OnChatInboxReceived(List<GameMessage> messages)
	{
	    HasReceivedChatInbox = true;
        chatInbox.Clear();

	    foreach (GameMessage message in messages)
	    {
            message.Message = DisplayUtils.CensorMessage(message.Message);

	        if ( !chatInbox.ContainsKey( message.MessageId ) )
	            chatInbox.Add( message.MessageId, message );
	    }

        if ( ChatInboxReceived != null ) ChatInboxReceived();
	}

    /// <summary>
    /// Adds one incoming private message unless its id is already in the inbox; a duplicate raises
    /// no PrivateMessageReceived event.
    /// </summary>
    void OnPrivateMessageReceived( GameMessage message )
    {
        if ( chatInbox.ContainsKey( message.MessageId ) ) return;

        message.Message = DisplayUtils.CensorMessage( message.Message );

        chatInbox.Add( message.MessageId, message );

        if ( PrivateMessageReceived != null ) PrivateMessageReceived( message );
    }

    /// <summary>
    /// Replaces the pending gift chests with the server's list, keyed by DailyGiftID. Unlike the
    /// chat handlers there is no duplicate check here, so each DailyGiftID is expected once per
    /// batch.
    /// </summary>
    void OnPendingGiftChestsReceived( List< DailyGiftItem > chests )
    {
        HasReceivedGiftChests = true;

        giftChests.Clear();
        foreach ( DailyGiftItem chest in chests )
        {
            giftChests.Add( chest.DailyGiftID, chest );
        }

	    if ( PendingGiftChestsReceived != null )
	         PendingGiftChestsReceived();
    }

    /// <summary>
    /// Adds one newly announced chest; an id already held is ignored and raises no
    /// PendingGiftChestReceived event.
    /// </summary>
    void OnPendingGiftChestReceived( DailyGiftItem chest )
    {
        if ( giftChests.ContainsKey( chest.DailyGiftID ) ) return;

        giftChests.Add( chest.DailyGiftID, chest );

        if ( PendingGiftChestReceived != null ) PendingGiftChestReceived( chest );
    }

    /// <summary>
    /// Rebuilds friendList from the server's list, keyed by AccountID and with no duplicate check,
    /// then raises FriendsListModified so friend views redraw from scratch.
    /// </summary>
    void OnRequestFriendListReceived( List<Friendship> friends ) 
	{
        friendList.Clear();
        foreach ( Friendship f in friends ) friendList.Add( f.AccountID, f );

        if ( FriendsListModified != null ) FriendsListModified();
    }

	/// <summary>
	/// Supplies local ids for messages the server has not yet numbered: each read lowers
	/// _fakeIdBase by one and returns it, so every read gives a value one below the last.
	/// </summary>
	static int FakeMessageId 
    { 
        get 
        { 
            _fakeIdBase--; 
            return _fakeIdBase; 
        } 
    }

	#region Unified Send/Receive Requests

	///--- My Friends

	/// <summary>
	/// Attempts to send a friendship request to the specified accountId.
	/// Removes required GUI messages and Request logic from the Network Event Handlers
	/// </summary>
	public static void SendFriendRequest( int accountRefId )
	{
		// The self check runs first, so asking to befriend yourself shows this alert even when
		// your own id is not on FriendList.
		if (accountRefId == AccountID)
		{
			iPushAlert.ShowAlert( "You can not befriend yourself silly..." );
			return;
		}

		// An existing Friends, AutoFriend or Pending entry stops the request. Any other type
		// already on the list, or no entry at all, falls through to the server request below.
		if ( FriendList.ContainsKey( accountRefId ) )
		{
			Friendship friend = FriendList[accountRefId];
			if (friend.FriendshipType == FriendshipTypes.Friends)
			{
				iPushAlert.ShowAlert( "That account is already a friend." );
				DisplayUtils.LogError("Account.SendFriendRequest : Invalid AccountRefId [" + accountRefId + "] - This account is already a friend.");
				return;
			}
			else if (friend.FriendshipType == FriendshipTypes.AutoFriend)
			{
				iPushAlert.ShowAlert( "That account is already a friend." );
				DisplayUtils.LogError("Account.SendFriendRequest : Invalid AccountRefId [" + accountRefId + "] - This account is already a friend.");
				return;
			}
			else if (friend.FriendshipType == FriendshipTypes.Pending)
			{
				iPushAlert.ShowAlert( "That account is already pending a friend request." );
				DisplayUtils.LogError("Account.SendFriendRequest : Account [" + accountRefId + "] already is a pending friend request.");
				return;
			}
		}


		// No local entry is created here; the list changes only when a server event reaches one of
		// the handlers below.
		GameOperations.RequestSendFriendRequest( accountRefId );
	}

	/// <summary>
	/// Attempts to cancel a friendship request for the specified account
	/// Removes required GUI messages and Request logic from the Network Event Handlers
	/// </summary>
	public static void CancelFriendRequest( int accountRefId )
	{
		// Only an entry of type Requested can be cancelled. Missing entries and every other type
		// are logged and ignored without contacting the server.
		if ( !FriendList.ContainsKey( accountRefId ) )
		{
			DisplayUtils.LogError("Account.CancelFriendRequest : Invalid AccountRefId [" + accountRefId + "] - No Account with this ID exists on Friends List.");
			return;
		}

		if (FriendList[accountRefId].FriendshipType != FriendshipTypes.Requested)
		{
			DisplayUtils.LogError("Account.CancelFriendRequest : Account [" + accountRefId + "] is not a pending friend request.");
			return;
		}

		// The entry is removed and listeners are told before the server request is made, so the
		// view updates without waiting for a reply.
		FriendList.Remove(accountRefId);

		if (FriendsListModified != null)
		{
			FriendsListModified();
		}

		GameOperations.RequestCancelFriendRequest( accountRefId );
	}

	/// <summary>
	/// Attempts to accept a friendship request from the specified account
	/// Removes required GUI messages and Request logic from the Network Event Handlers
	/// </summary>
	public static void AcceptFriendRequest( int accountRefId )
	{
		// Accepting needs an entry of type Pending, the same type that SendFriendRequest reports
		// as already pending.
		if ( !FriendList.ContainsKey( accountRefId ) )
		{
			DisplayUtils.LogError("Account.AcceptFriendRequest : Invalid AccountRefId [" + accountRefId + "] - No Account with this ID exists on Friends List.");
			return;
		}

		if (FriendList[accountRefId].FriendshipType != FriendshipTypes.Pending)
		{
			DisplayUtils.LogError("Account.AcceptFriendRequest : Account [" + accountRefId + "] is not a pending friend request.");
			return;
		}

		// Unlike cancel and reject, the entry stays in the list with its current type; listeners
		// are only told to redraw before the request goes out.
		if (FriendsListModified != null)
		{
			FriendsListModified();
		}

		GameOperations.RequestAcceptFriendRequest( accountRefId );
	}

	/// <summary>
	///  Attempts to reject a friendship request from the specified account
	/// </summary>
	public static void RejectFriendRequest( int accountRefId )
	{
		// Rejecting also needs a Pending entry. That entry is dropped locally and listeners are
		// told before the server is asked.
		if ( !FriendList.ContainsKey( accountRefId ) )
		{
			DisplayUtils.LogError("Account.RejectFriendRequest : Invalid AccountRefId [" + accountRefId + "] - No Account with this ID exists on Friends List.");
			return;
		}
		
		if (FriendList[accountRefId].FriendshipType != FriendshipTypes.Pending)
		{
			DisplayUtils.LogError("Account.RejectFriendRequest : Account [" + accountRefId + "] is not a pending friend request.");
			return;
		}

		FriendList.Remove(accountRefId);

		if (FriendsListModified != null)
		{
			FriendsListModified();
		}

		GameOperations.RequestRejectFriendRequest( accountRefId );
	}

	public static void RemoveFriend( int accountRefId )
	{
		// Only a plain Friends entry may be removed. AutoFriend entries get their own log message,
		// and every other type is logged as not a friend.
		if ( !FriendList.ContainsKey( accountRefId ) )
		{
			DisplayUtils.LogError("Account.RemoveFriend : Invalid AccountRefId [" + accountRefId + "] - No Account with this ID exists on Friends List.");
			return;
		}

		if ( FriendList[accountRefId].FriendshipType != FriendshipTypes.Friends )
		{
			if (FriendList[accountRefId].FriendshipType == FriendshipTypes.AutoFriend)
			{
				DisplayUtils.LogError("Account.RemoveFriend : Account [" + accountRefId + "] is not a removable friend (Bound by Social System).");
			}
			else
			{
				DisplayUtils.LogError("Account.RemoveFriend : Account [" + accountRefId + "] is not a friend.");
			}

			return;
		}

		// The same local-first order as cancel and reject: remove the entry, raise
		// FriendsListModified, then send the server request.
		FriendList.Remove( accountRefId );

        if ( FriendsListModified != null ) FriendsListModified();

        GameOperations.RequestRemoveFriend( accountRefId );
	}

    public static void SendPrivateMessage( int accountRefId, string message )
	{
		// Private messages go only to FriendList entries whose type is Friends or AutoFriend;
		// anything else is logged and nothing is sent.
		if ( !FriendList.ContainsKey( accountRefId ) )
		{
			DisplayUtils.LogError("Account.SendPrivateMessage : Invalid AccountRefId[" + accountRefId + "] - No Account with this ID exists on Friends List.");
			return;
		}
		
		if ( FriendList[accountRefId].FriendshipType != FriendshipTypes.Friends && FriendList[accountRefId].FriendshipType != FriendshipTypes.AutoFriend)
		{
			DisplayUtils.LogError("Account.SendPrivateMessage : Private messages may only be sent to Friends.");
			return;
		}

        // -- Add the message Fake-ly to the Inbox for user triggered Resend Ability
		GameMessage fake = new GameMessage();
		// A local copy of the outgoing message is built with a FakeMessageId, so it gets its own
		// inbox key beside server messages even when the same text is sent twice.
		fake.DestinationId = accountRefId;
		fake.Message = message;
		fake.MessageId = FakeMessageId.ToString();
		fake.MessageType = MessageTypes.PrivateMessage;
		fake.SourceId = AccountID;
		fake.SourceName = DisplayName;
		fake.Timestamp = ServerTime.Now;
		fake.Title = "Private Message";

        fake.Message = DisplayUtils.CensorMessage( fake.Message );

		// The copy goes into ChatInbox before any reply, which keeps the sent message available
		// for a user-triggered resend. The push alert that follows shows the friend's display name
		// up to its first '#'; a name without '#' is shown whole.
		ChatInbox.Add( fake.MessageId, fake );
        
        // -- Show the Player some success!
        DisplayUtils.ShowPushAlert( 
            string.Format( "Message sent to {0}", FriendList[accountRefId].DisplayName.Split( '#' )[0] ) );
		
        // -- PrePump this guy to the UI so they can see Their message immediately
        if ( PrivateMessageReceived != null ) PrivateMessageReceived( fake );

        // -- FIN.... and send it!
        GameOperations.RequestSendPrivateMessage( accountRefId, DisplayUtils.CensorMessage( message ) );
	}

	/// <summary>
	/// An unknown id is logged. A message already marked viewed returns early, so repeated calls
	/// send no further server requests.
	/// </summary>
	public static void MarkMessageAsRead( string messageId )
	{
		if ( !ins.chatInbox.ContainsKey( messageId ) )
		{
			DisplayUtils.LogError("Account.MarkMessageAsRead : Invalid Message Id[" + messageId + "] - Inbox contains no message with that Id.");
			return;
		}

		if ( ins.chatInbox[messageId].HasViewed ) return;

		ins.chatInbox[messageId].HasViewed = true;
        GameOperations.RequestMarkPrivateMessageAsRead( messageId );
	}
    
	/// <summary>
	/// Deletes locally first, then raises ChatInboxReceived, the same event a full inbox refresh
	/// raises, so listeners redraw the inbox; only then is the server asked to delete.
	/// </summary>
	public static void DeletePrivateMessage( string messageId )
	{
		if ( !ins.chatInbox.ContainsKey( messageId ) )
		{
			DisplayUtils.LogError("Account.DeletePrivateMessage : Invalid Message Id[" + messageId + "] - Inbox contains no message with that Id.");
			return;
		}

        ins.chatInbox.Remove(messageId);

        if ( ChatInboxReceived != null ) ChatInboxReceived();

        GameOperations.RequestDeletePrivateMessage(messageId);
	}

	/// <summary>
	/// The report goes straight to the server with no local check, so an account that is not on the
	/// friend list can be reported too.
	/// </summary>
	public static void ReportAbuse( int accountRefId )
	{
        GameOperations.RequestReportAbuse(accountRefId);
	}

	/// <summary>
	/// Stopping ignoring removes the Ignoring entry entirely instead of changing its type, which
	/// leaves no local relationship with that account.
	/// </summary>
	public static void StopIgnoringAccount( int accountRefId )
	{
		if ( !FriendList.ContainsKey( accountRefId ) )
		{
			DisplayUtils.LogError("Account.StopIgnoringAccount : Invalid AccountRefId [" + accountRefId + "] - No Account with this ID exists on Friends List.");
			return;
		}
		
		if ( FriendList[accountRefId].FriendshipType != FriendshipTypes.Ignoring )
		{
			DisplayUtils.LogError("Account.StopIgnoringAccount : Cannot stop ignoring an account that isn't being ignored.");
			return;
		}

		FriendList.Remove( accountRefId );

		if ( FriendsListModified != null ) FriendsListModified();

		GameOperations.RequestStopIgnoringAccount( accountRefId );
	}

	/// <summary>
	/// Sends a gift chest to the player with the specified Account Ref Id.
	/// </summary>
	/// <param name="accountRefId">TheAnt to be given the gift.</param>
	public static void SendGiftChest( int accountRefId )
	{
		// An account that is not on FriendList is skipped silently, with no log or alert.
		if ( !FriendList.ContainsKey( accountRefId ) ) return;
		
		Friendship friend = FriendList[accountRefId];
		// Pending and Ignoring entries are refused; Friends, AutoFriend and Requested entries go
		// on to the daily availability check.
		if ( friend.FriendshipType == FriendshipTypes.Pending )
		{
			DisplayUtils.LogError("Account.SendFriendRequest : Invalid AccountRefId [" + accountRefId + "] - This account is already a friend.");
			return;
		}
		
		if ( friend.FriendshipType == FriendshipTypes.Ignoring )
		{
			DisplayUtils.LogError("Account.SendFriendRequest : Invalid AccountRefId [" + accountRefId + "] - This account is already a friend.");
			return;
		}
		    
		// When GiftChestAvailable is false, the player sees an alert and nothing is sent or
		// recorded.
		if ( !account.GiftChestAvailable )
		{
		    iAlert.ShowAlert( "No Re-Gifting!", "You can only send one Gift Chest per day... So be sure to send them to your best friends!", "Okay!" );
		    return;
		}
		
		// The send time is recorded locally, in server time, before the request goes out. The
		// alert shows the display name up to its first '#'.
		account.LastDailyGiftSent = ServerTime.Now;
        
		Debug.Log( "Client: Sending Gift Chest to Account[" + accountRefId + "]" );
		iPushAlert.ShowAlert( "Gift Chest sent to " + friend.DisplayName.Split( '#' )[0] + "!" );
		
		GameOperations.RequestSendGiftChest( accountRefId );
	}

    /// <summary>
    /// Opens a Gift Chest from the Player's yet to be opened collection
    /// </summary>
    /// <param name="chestId">The Gift Chest in question to Open</param>
	public static void RedeemGiftChest( long chestId )
	{
		// An unknown chest id, including one already redeemed, returns without a log.
		if ( !ins.giftChests.ContainsKey( chestId ) ) return;

        // -- Immediately remove the chest from the UI so they can't spam it...
        ins.giftChests.Remove( chestId );

        // The whole-list event is reused so listeners rebuild the chest display without the
        // removed chest before the redeem request is sent.
        if ( PendingGiftChestsReceived != null ) PendingGiftChestsReceived();
        
		Debug.Log( "Client: Redeeming Gift Chest [" + chestId + "]" );
        GameOperations.RequestRedeemDailyGift( chestId );
	}

	#endregion
	
	#region Event Handlers

	#region Friends List Management Logic

    /// <summary>
    /// The server's Friendship for a sent request is stored, replacing any older entry for that
    /// account, and then listeners are told.
    /// </summary>
    void OnFriendRequestSent( Friendship friend )
	{
        if (!friendList.ContainsKey(friend.AccountID))
        {
	        //--- OFficialy a New Friend on <_< whoo....
			friendList.Add( friend.AccountID, friend );
        }
        else
        {
			friendList[friend.AccountID] = friend;
        }
		
        if ( FriendsListModified != null ) FriendsListModified();

		// The analytics event is logged only while ActiveFriendshipRequestType is something other
		// than None, and it is tagged with that type.
		if ( ActiveFriendshipRequestType != FriendRequestTypes.None )
			ApmetrixCustom.logEvent( 2, "Sent", "Friend_Request", ActiveFriendshipRequestType.ToString() );
    }

    /// <summary>
    /// Takes no action; the friend list is left as it was.
    /// </summary>
    void OnFriendRequestFailed(Int32 accountRefId)
    {
    }

	/// <summary>
	/// An incoming request is stored, or replaces that account's existing entry, and then
	/// FriendsListModified is raised.
	/// </summary>
	void OnFriendRequestReceived( Friendship friend )
	{
		if ( !friendList.ContainsKey( friend.AccountID ) )
		{
			//--- OFficialy a New Friend on <_< whoo....
			friendList.Add( friend.AccountID, friend );
		}
		else
		{
			friendList[friend.AccountID] = friend;
		}
		
		if ( FriendsListModified != null ) FriendsListModified();
	}

	/// <summary>
	/// Called when a Remote account has Accepted my Friend Request
	/// </summary>
	/// <param name="friend">The Updated Friend Object.</param>
	void OnFriendRequestAccepted( Friendship friend )
	{
		// Only an existing entry is updated. An acceptance for an unknown account is logged and
		// not added, but listeners are still notified.
		if ( friendList.ContainsKey( friend.AccountID ) ) 
			friendList[friend.AccountID] = friend;
		else 
			Debug.Log( "A friend request was accepted for a friend not currently in the friends list" );
		    
		if ( FriendsListModified != null ) FriendsListModified();
	}

	/// <summary>
	///  Called when a Remote account has Rejected my Friend Request
    ///  or
    ///  the Remote Account has Removed me from their friends list without permission.
    ///  
    ///  Now I know how it feels <_<    GOOOOODBYYEE
    /// </summary>
	/// <param name="accountRefId">The Remote ACcount's Ref Id.</param>
    void OnFriendRequestRejected( Int32 accountRefId )
    {

        // Drops the entry if it is present; FriendsListModified is raised even when nothing was
        // removed.
        if ( friendList.ContainsKey( accountRefId ) )
        {
            friendList.Remove( accountRefId );
        }

		if ( FriendsListModified != null ) FriendsListModified();
    }

    /// <summary>
    /// Called when the Remote Account has Cancelled their Friend Request to me
    /// </summary>
    void OnFriendRequestCanceled( Int32 accountRefId )
    {
        // Handled like a rejection: any entry for the account is removed and listeners are told
        // either way.
        if ( friendList.ContainsKey( accountRefId ) )
        {
            friendList.Remove( accountRefId );
        }

		if ( FriendsListModified != null ) FriendsListModified();
    }

	/// <summary>
	/// Called when someone on my friends list Removes me.... that's NICE!
	/// </summary>
	/// <param name="accountRefId">The account reference Id to remove.</param>
	void OnFriendRemoved( Int32 accountRefId )
	{
		// A missing entry is not an error here, and listeners are notified whether or not anything
		// was removed.
		if ( friendList.ContainsKey( accountRefId ) )
		{
			friendList.Remove( accountRefId );
		}

		if ( FriendsListModified != null ) FriendsListModified();
	}

	void OnFriendOnlineStatusChanged( Int32 accountRefId, Boolean isOnline )
	{
		// Status changes for accounts not on the list are ignored and raise no event.
		if ( !friendList.ContainsKey( accountRefId ) ) return;

		Friendship friend = friendList[ accountRefId ];
		// The stored Friendship object is changed in place, so anything holding that reference
		// sees the new status.
		friend.IsOnline = isOnline;
		
		if ( FriendsListModified != null ) FriendsListModified();
	}

	void OnFriendIgnored( Friendship friend )
	{
		// The server's Friendship for the ignored account is stored, or replaces the old entry,
		// before listeners run.
		if ( !friendList.ContainsKey( friend.AccountID ) )
		{
			friendList.Add( friend.AccountID, friend );
		}
		else
		{
			friendList[friend.AccountID] = friend;
		}
		
		if ( FriendsListModified != null ) FriendsListModified();

		// Analytics log the ignored account's id, but only while a friendship request type is
		// active.
		if ( ActiveFriendshipRequestType != FriendRequestTypes.None )
			ApmetrixCustom.logEvent( 2, "Ignored", friend.AccountID.ToString(), ActiveFriendshipRequestType.ToString() );
	}

    void OnFriendStatsUpdated(FriendStatsInfo stats)
    {
        // Stats for an account not on the list are dropped. Otherwise the entry's Stats are
        // replaced and listeners are notified.
        if (!friendList.ContainsKey(stats.AccountID))
            return;

        friendList[stats.AccountID].Stats = stats;

		if ( FriendsListModified != null ) FriendsListModified();
    }

    /// <summary>
    /// These success callbacks are subscribed in Init_Social but change no state.
    /// </summary>
    void OnSendChatMessageSuccess()
	{
	}

	void OnSendPrivateMessageSuccess()
	{
	}

	void OnPrivateMessageMarkedAsRead( Int32 messageId )
	{
	}

    void OnReportAbuseSuccess()
    {
    }

	#endregion

	#endregion

	/// <summary>
	/// Attaches every server-event handler before RequestFriendList is sent, so the friend list
	/// reply finds OnRequestFriendListReceived already subscribed.
	/// </summary>
	void Init_Social()
	{
		GameOperations.OnChatLogReceived += OnChatLogReceived;
		GameOperations.OnChatMessageReceived += OnChatMessageReceived;
		GameOperations.OnChatMessageSent += OnSendChatMessageSuccess;
		GameOperations.OnChatInboxReceived += OnChatInboxReceived;
		GameOperations.OnPrivateMessageReceived += OnPrivateMessageReceived;
		GameOperations.OnPrivateMessageSent += OnSendPrivateMessageSuccess;
		GameOperations.OnPrivateMessageMarkedAsRead += OnPrivateMessageMarkedAsRead;
		GameOperations.OnDailyGiftsReceived += OnPendingGiftChestsReceived;
		GameOperations.OnDailyGiftNotification += OnPendingGiftChestReceived;
		GameOperations.OnRequestFriendListReceived += OnRequestFriendListReceived;
		GameOperations.OnFriendRequestSent += OnFriendRequestSent;
		GameOperations.OnFriendRequestFailed += OnFriendRequestFailed;
		GameOperations.OnFriendRequestReceived += OnFriendRequestReceived;
		GameOperations.OnFriendRequestAccepted += OnFriendRequestAccepted;
		GameOperations.OnFriendRequestRejected += OnFriendRequestRejected;
		GameOperations.OnFriendRequestCanceled += OnFriendRequestCanceled;
		GameOperations.OnFriendRemoved += OnFriendRemoved;
		GameOperations.OnReportAbuseSuccess += OnReportAbuseSuccess;
		GameOperations.OnFriendOnlineStatusChanged += OnFriendOnlineStatusChanged;
		GameOperations.OnFriendIgnored += OnFriendIgnored;
		GameOperations.OnFriendStatsUpdated += OnFriendStatsUpdated;

		GameOperations.RequestFriendList();
	}

	/// <summary>
	/// Detaches the same handlers Init_Social attaches. Calling Init_Social again without this step
	/// would attach each handler a second time, and it would then run twice per event. The
	/// collections themselves are not cleared here.
	/// </summary>
	void Reset_Social()
	{
		GameOperations.OnChatLogReceived -= OnChatLogReceived;
		GameOperations.OnChatMessageReceived -= OnChatMessageReceived;
		GameOperations.OnChatMessageSent -= OnSendChatMessageSuccess;
		GameOperations.OnChatInboxReceived -= OnChatInboxReceived;
		GameOperations.OnPrivateMessageReceived -= OnPrivateMessageReceived;
		GameOperations.OnPrivateMessageSent -= OnSendPrivateMessageSuccess;
		GameOperations.OnPrivateMessageMarkedAsRead -= OnPrivateMessageMarkedAsRead;
		GameOperations.OnDailyGiftsReceived -= OnPendingGiftChestsReceived;
		GameOperations.OnDailyGiftNotification -= OnPendingGiftChestReceived;
		GameOperations.OnRequestFriendListReceived -= OnRequestFriendListReceived;
		GameOperations.OnFriendRequestSent -= OnFriendRequestSent;
		GameOperations.OnFriendRequestFailed -= OnFriendRequestFailed;
		GameOperations.OnFriendRequestReceived -= OnFriendRequestReceived;
		GameOperations.OnFriendRequestAccepted -= OnFriendRequestAccepted;
		GameOperations.OnFriendRequestRejected -= OnFriendRequestRejected;
		GameOperations.OnFriendRequestCanceled -= OnFriendRequestCanceled;
		GameOperations.OnFriendRemoved -= OnFriendRemoved;
		GameOperations.OnReportAbuseSuccess -= OnReportAbuseSuccess;
		GameOperations.OnFriendOnlineStatusChanged -= OnFriendOnlineStatusChanged;
		GameOperations.OnFriendIgnored -= OnFriendIgnored;
		GameOperations.OnFriendStatsUpdated -= OnFriendStatsUpdated;
	}

	/// <summary>
	/// Tutorial setup and teardown take no action.
	/// </summary>
	void Init_Tutorial()
	{
	}

	void Reset_Tutorial()
	{
	}

	/// <summary>
	/// World events open at castle level 3 and above; level 2 or lower reads false.
	/// </summary>
	public static bool WorldEventsAccessible { get { return CastleLevel > 2 ; } }

	#region Tokens

	public static int Tokens
	{
		get { return account.Tokens; }
		set 
		{ 
			// Negative amounts are clamped to zero, so setting -5 stores 0. TokensModified is
			// raised on every assignment, even when the value is unchanged.
			account.Tokens = Math.Max(0, value) ;
		    if (TokensModified != null) TokensModified();
		}
	}

	#endregion

	#region Normal Dialogs

	public static int NextTip
    {
        get
        {
            // Reading advances a counter stored in PlayerPrefs under "tip" and wraps to 0 at the
            // end. With 5 tips and a stored 4, 4 + 1 = 5 is not below 5, so 0 is stored and
            // returned. A missing key reads as 0, so the first tip returned is index 1.
            var nextTip = PlayerPrefs.GetInt( "tip" ) + 1;
            if ( nextTip >= _tips.Length ) nextTip = 0;
            PlayerPrefs.SetInt( "tip", nextTip );
            return nextTip;
        }
    }
    
    public static int TotalTips { get { return _tips.Length; } }
    
    public static string GetTip( int index )
    {
        // An index below the tip count returns that tip. A larger index instead advances NextTip
        // and returns the tip it lands on, which also moves the stored counter.
        if ( _tips.Length > index ) return _tips[index];
        return _tips[NextTip];
    }

    #endregion

    #region Tutorials

    /// <summary>
    /// The step of the opening tutorial the account has reached; a new value is sent to the server.
    /// </summary>
    public static int TutorialProgress
    {
        get { return account.TutorialProgress; }
        // Every assignment, even of an unchanged value, updates the account and sends the progress
        // to the server.
        set
        {
            account.TutorialProgress = value;
            GameOperations.RegisterTutorialProgress(value);
        }
    }

    public static bool ContextualTutorialHasCompleted(ContextualTutorials tutorial)
    {
        // A null list counts as no tutorial completed.
        return account.ContextualTutorials != null && account.ContextualTutorials.Contains(tutorial);
    }

    /// <summary>
    /// Marks the tutorial completed, locally and with the server; a tutorial is recorded once.
    /// </summary>
    public static void ContextualTutorialCompleted(ContextualTutorials tutorial)
    {
        if (ContextualTutorialHasCompleted(tutorial))
            return;

        // The list can be null until the first completion, so it is created here before the add
        // and the server call.
        if (account.ContextualTutorials == null)
            account.ContextualTutorials = new List<ContextualTutorials>();
        account.ContextualTutorials.Add(tutorial);
        GameOperations.RegisterContextualTutorialCompleted(tutorial);
    }
	
	public static int CurrentWorldEventId { get { return GameMetadata.CurrentWorldEventId; } }
	public static WorldEvent CurrentWorldEvent 
	{ 
		// Returns null when the metadata holds no event for the current id, so callers must check
		// the result before reading its fields.
		get { return !GameMetadata.WorldEvents.ContainsKey( CurrentWorldEventId ) ? 
						null : GameMetadata.WorldEvents[CurrentWorldEventId]; } 
	}

	public static bool StartWorldEventWave()
    {
        // An Available wave starts free. A wave on Cooldown can be started early for
        // ContinueWorldEventWaveCost gems: with a cost of 10 and 7 gems the purchase modal opens
        // and false is returned, while with 12 gems the balance drops to 2 and the wave starts.
        // Any other state is logged and refused.
        if ( account.WorldEventWaveState != WorldEventWaveStates.Available )
        {
            if ( account.WorldEventWaveState == WorldEventWaveStates.Cooldown )
            {
                int cost = account.ContinueWorldEventWaveCost;
                if ( Gems < cost )
				{
					PurchaseGemsModal.Show(cost);
					return false;
                }
                Gems -= cost;
            }
            else
            {
                DisplayUtils.LogError( "Account.StartWorldEventBattle : Cannot start wave. The Current Event Wave is not ready to begin." );
                return false;
            }
        }

        // Starting resets the event multiplier to 0 and stamps the wave start with server time
        // before the request is sent.
        account.EventMultiplier = 0;
        account.WorldEventWaveStart = ServerTime.Now;

		ApmetrixCustom.logEvent( 2, "WorldEventWaveStarted", CurrentWorldEvent.EventTitle, "WorldEventMenu" );
        
        GameOperations.RequestStartWorldEventWave();
        return true;
    }
    
    public static bool ContinueWorldEventWave()
    {
        // Only a wave on Cooldown can be continued. The gem check and charge match the cooldown
        // branch of StartWorldEventWave, but the event multiplier is left as it is.
        if ( account.WorldEventWaveState != WorldEventWaveStates.Cooldown )
        {
            DisplayUtils.LogError( "Account.StartWorldEventBattle : Cannot finish wave cooldown. The Current Event Wave is not on cooldown." );
            return false;
        }
        
        int cost = account.ContinueWorldEventWaveCost;
		if ( Gems < cost )
		{
			PurchaseGemsModal.Show(cost);
			return false;
		}
        Gems -= cost;

        account.WorldEventWaveStart = ServerTime.Now;

		// The gem spend is reported together with the wave bonus and the cost, before the ordinary
		// wave-start event is logged.
		ApmetrixCustom.virtualItem("ContinuedEventWave", account.WorldEventWaveBonus, CurrentWorldEvent.EventTitle, "WorldEventMenu", cost,  0, 0 );
		ApmetrixCustom.logEvent( 2, "WorldEventWaveStarted", CurrentWorldEvent.EventTitle, "WorldEventMenu" );

        GameOperations.RequestContinueWorldEventWave();
        return true;
    }

    public static bool StartWorldEventBattle( int boostId, System.Collections.Generic.List< CharacterData > team )
    {
        // A battle needs the wave in the Ready state, whereas starting a wave needs Available or
        // Cooldown.
        if (account.WorldEventWaveState != WorldEventWaveStates.Ready)
        {
            DisplayUtils.LogError("Account.StartWorldEventBattle : Cannot start battle. The Current Event Wave is not active.");
            return false;
        }
        
        // Every character is checked before any id is collected, so one null or undeployable
        // member stops the whole request. An empty team passes the check and is sent as an empty
        // list.
        foreach ( CharacterData character in team )
        {
            if ( character == null )
            {
                DisplayUtils.LogError("Account.StartWorldEventBattle : Invalid Character - Character is null.");
                return false;
            }
            
            if ( !character.IsDeployable )
            {
                DisplayUtils.LogError("Account.StartWorldEventBattle : Invalid Character [" + character.GetName() + "] - Character is not deployable.");
                return false;
            }
        }

        System.Collections.Generic.List< Int32 > newTeam = new System.Collections.Generic.List< Int32 >();
        foreach ( CharacterData data in team )
        {
            newTeam.Add( data.CharacterID );
        }

        // The loading overlay is shown just before the request, and nothing in this method hides
        // it.
        iWait.Show("Loading...", true);

		ApmetrixCustom.logEvent( 2, "WorldEventBattleStarted", CurrentWorldEvent.EventTitle, "WorldEventMenu" );
        
        GameOperations.RequestStartWorldEventBattle(boostId, newTeam);
        return true;
    }
    
    public static bool ShowWorldEventStartedDialogue()
    {
        // Shown at most once per event on this device: PlayerPrefs "lwe_sd" holds the last event
        // id shown. That key is written before the switch, so an id with no dialogue, or one whose
        // dialogue fails to show, is still marked and is not retried.
        if ( !WorldEventsAccessible ) return false;
        
        if ( PlayerPrefs.GetInt( "lwe_sd" ) == CurrentWorldEventId ) return false;
        PlayerPrefs.SetInt( "lwe_sd", CurrentWorldEventId );
        
        // Event ids 1 to 4 each map to their own world map dialogue; any other id returns false.
        switch ( CurrentWorldEventId )
        {
            case 1: return ForceShowDialogue( Dialogues.WolfEvent_1_WorldMap );
            case 2: return ForceShowDialogue( Dialogues.OrcEvent_1_WorldMap );
            case 3: return ForceShowDialogue( Dialogues.RobotEvent_1_WorldMap );
            case 4: return ForceShowDialogue( Dialogues.DragonEvent_1_WorldMap );
            default: return false;
        }
    }

    public static bool ShowWorldEventWaveStartedDialogue()
    {
        // The same once-per-event rule under the key "lwe_wsd", but without the
        // WorldEventsAccessible check that the event-started dialogue makes.
        if ( PlayerPrefs.GetInt( "lwe_wsd" ) == CurrentWorldEventId ) return false;
        PlayerPrefs.SetInt( "lwe_wsd", CurrentWorldEventId );
        
        switch ( CurrentWorldEventId )
        {
            case 1: return ForceShowDialogue( Dialogues.WolfEvent_2_FirstWaveStart );
            case 2: return ForceShowDialogue( Dialogues.OrcEvent_2_FirstWaveStart );
            case 3: return ForceShowDialogue( Dialogues.RobotEvent_2_FirstWaveStart );
            case 4: return ForceShowDialogue( Dialogues.DragonEvent_2_FirstWaveStart );
            default: return false;
        }
    }

	public static bool ShowWorldEventBattleStartedDialogue( System.Action callbackFunction = null )
    {
        // A random gate: a dialogue is tried only when MathUtils.GetRandomInt(0, 3) returns 0, so
        // most calls show nothing. The callback is passed on only when a dialogue is actually
        // tried.
        if ( MathUtils.GetRandomInt( 0, 3 ) != 0 ) return false;

        switch ( CurrentWorldEventId )
        {
            case 1: return ForceShowDialogue( Dialogues.WolfEvent_3_BattleStartRandom, callbackFunction );
            case 2: return ForceShowDialogue( Dialogues.OrcEvent_3_BattleStartRandom, callbackFunction );
            case 3: return ForceShowDialogue( Dialogues.RobotEvent_3_BattleStartRandom, callbackFunction );
            case 4: return ForceShowDialogue( Dialogues.DragonEvent_3_BattleStartRandom, callbackFunction );
            default: return false;
        }
    }

	public static bool ShowWorldEventBattleDefeatDialogue( System.Action callbackFunction = null )
    {
        // Same random gate and event-id mapping as the battle-start dialogue, used for a player
        // defeat.
        if ( MathUtils.GetRandomInt( 0, 3 ) != 0 ) return false;
        
        switch ( CurrentWorldEventId )
        {
            case 1: return ForceShowDialogue( Dialogues.WolfEvent_4_PlayerDefeatRandom, callbackFunction );
            case 2: return ForceShowDialogue( Dialogues.OrcEvent_4_PlayerDefeatRandom, callbackFunction );
            case 3: return ForceShowDialogue( Dialogues.RobotEvent_4_PlayerDefeatRandom, callbackFunction );
            case 4: return ForceShowDialogue( Dialogues.DragonEvent_4_PlayerDefeatRandom, callbackFunction );
            default: return false;
        }
    }

	public static bool ShowWorldEventBattleVictoryDialogue( System.Action callbackFunction = null )
    {
        // Same random gate and event-id mapping again, used for a player victory.
        if ( MathUtils.GetRandomInt( 0, 3 ) != 0 ) return false;
        
        switch ( CurrentWorldEventId )
        {
            case 1: return ForceShowDialogue( Dialogues.WolfEvent_5_PlayerVictoryRandom, callbackFunction );
            case 2: return ForceShowDialogue( Dialogues.OrcEvent_5_PlayerVictoryRandom, callbackFunction );
            case 3: return ForceShowDialogue( Dialogues.RobotEvent_5_PlayerVictoryRandom, callbackFunction );
            case 4: return ForceShowDialogue( Dialogues.DragonEvent_5_PlayerVictoryRandom, callbackFunction );
            default: return false;
        }
    }

    /// <summary>
    /// An alliance raid encounter's dialogues keep to the Dialogues scheme in their own block: the
    /// encounter's id in the tens and the moment in the last digit (1 first start, 2 random start,
    /// 3 first horde), from EncounterDialogues on. An encounter with no such dialogue shows none.
    /// </summary>
    const int EncounterDialogues = 13000;

    static bool ShowEncounterDialogue( int encounterId, int moment, System.Action callbackFunction )
    {
        // The id is built arithmetically and shown only if DialogueIndex knows it. For encounter 7
        // at moment 2, the id is 13000 + 7 * 10 + 2 = 13072; a value absent from DialogueIndex
        // returns false without showing anything.
        Dialogues id = (Dialogues)( EncounterDialogues + encounterId * 10 + moment );
        if ( !DialogueIndex.ContainsKey( id ) ) return false;
        return ForceShowDialogue( id, callbackFunction );
    }

    public static bool ShowEncounterFirstStartDialogue( int encounterId, System.Action callbackFunction = null )
    {
        // Once per encounter on this device, as the world event dialogues are once per event.
        if ( PlayerPrefs.GetInt( "lre_sd" ) == encounterId ) return false;
        // Only the last encounter id is stored. After encounters 3 and then 4, going back to 3
        // shows its first-start dialogue again. The key is written before the lookup, so an
        // encounter without this dialogue is still marked.
        PlayerPrefs.SetInt( "lre_sd", encounterId );
        return ShowEncounterDialogue( encounterId, 1, callbackFunction );
    }

    public static bool ShowEncounterStartRandomDialogue( int encounterId, System.Action callbackFunction = null )
    {
        // Same random gate as the world event battle-start dialogue.
        if ( MathUtils.GetRandomInt( 0, 3 ) != 0 ) return false;
        // Moment 2 selects the encounter's random-start dialogue.
        return ShowEncounterDialogue( encounterId, 2, callbackFunction );
    }

    public static bool ShowEncounterFirstHordeDialogue( int encounterId )
    {
        // Uses its own key, "lre_hd", separate from the first-start key, so the horde dialogue can
        // still show for an encounter whose start dialogue already did. No callback is offered.
        if ( PlayerPrefs.GetInt( "lre_hd" ) == encounterId ) return false;
        PlayerPrefs.SetInt( "lre_hd", encounterId );
        return ShowEncounterDialogue( encounterId, 3, null );
    }

    #endregion
}
