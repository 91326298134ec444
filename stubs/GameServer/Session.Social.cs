// Stand-in for the game's server: the social ops. The chat goes to every signed-in session and
// stays in the chat log; friend requests, their answers, private messages and removals reach both
// accounts (the other one at once when it is signed in, else with its next friend list or inbox);
// a refer-a-friend code is checked against the accounts.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;

namespace GameServer
{
	public sealed partial class Accounts
	{
		/// <summary>
		/// Each account's friendships, as that account sees them: the other account's id and the
		/// friendship's type (Friend, FriendRequest received, FriendRequestSent). Locked as a whole,
		/// since a change always touches both accounts.
		/// </summary>
		public readonly Dictionary<int, Dictionary<int, FriendshipTypes>> Friendships = new Dictionary<int, Dictionary<int, FriendshipTypes>>();
		/// <summary>
		/// Who referred whom: the referred account's id and the referring account's id.
		/// </summary>
		public readonly Dictionary<int, int> Referrals = new Dictionary<int, int>();
		long lastChatMessageId;

		public long NextChatMessageId()
		{
			lock (ChatLog)
				return ++lastChatMessageId;
		}

		/// <summary>
		/// The account's friendships; call with Friendships locked.
		/// </summary>
		public Dictionary<int, FriendshipTypes> FriendsOf(int accountId)
		{
			Dictionary<int, FriendshipTypes> friends;
			if (!Friendships.TryGetValue(accountId, out friends))
				Friendships.Add(accountId, friends = new Dictionary<int, FriendshipTypes>());
			return friends;
		}
	}

	public sealed partial class Session
	{
		#region Chat

		/// <summary>
		/// The line goes into the chat log under a new id, from the signed-in account, and to every
		/// signed-in session (the sender's too).
		/// </summary>
		void ChatMessageSent(ChatMessage message)
		{
			if (!SignedIn("chat message"))
				return;
			message.MessageId = server.Accounts.NextChatMessageId();
			message.SourceId = session.Account.AccountId;
			message.SourceName = session.Account.DisplayName;
			message.Timestamp = DateTime.UtcNow;
			lock (server.Accounts.ChatLog)
				server.Accounts.ChatLog.Add(message);
			List<Session> online = server.Accounts.AllOnline();
			if (!online.Contains(this))
				online.Add(this);
			Log("chat {0} from account {1}: {2} (to {3} sessions)", message.MessageId, message.SourceId, message.Message, online.Count);
			foreach (Session other in online)
				other.Push(GameServerOps.ChatMessageReceived, message);
		}

		#endregion

		#region Friends

		/// <summary>
		/// How the viewer sees one friendship; online while the other account is signed in, with its
		/// trophies and battle flag.
		/// </summary>
		Friendship FriendshipOf(ServerAccount other, FriendshipTypes type)
		{
			return new Friendship {
				AccountID = other.AccountId,
				DisplayName = other.DisplayName,
				FriendshipType = type,
				IsOnline = server.Accounts.Online(other.AccountId) != null,
				Stats = new FriendStatsInfo { AccountID = other.AccountId, Trophies = other.Data.account.Trophies, BattleFlagID = other.Data.account.ActiveBattleFlagID }
			};
		}

		/// <summary>
		/// Sends the op to the other account if it is signed in; else it finds the change in its
		/// next friend list.
		/// </summary>
		void PushTo<T>(int accountId, GameServerOps op, T payload)
		{
			Session other = server.Accounts.Online(accountId);
			if (other != null)
				other.Push(op, payload);
		}

		void FriendListRefreshRequest()
		{
			if (!SignedIn("friend list"))
				return;
			var list = new List<Friendship>();
			lock (server.Accounts.Friendships)
			{
				foreach (KeyValuePair<int, FriendshipTypes> f in server.Accounts.FriendsOf(session.Account.AccountId))
					list.Add(FriendshipOf(server.Accounts.FindById(f.Key), f.Value));
			}
			Log("friend list of account {0}: {1} entries", session.Account.AccountId, list.Count);
			Reply(GameServerOps.FriendList, list);
		}

		/// <summary>
		/// A request to the account the friend code names: the sender sees it as sent, the target
		/// as a request. Fails for an unknown account, oneself, or a friend already.
		/// </summary>
		void FriendRequestSent(int targetId)
		{
			if (!SignedIn("friend request"))
				return;
			ServerAccount self = session.Account;
			ServerAccount target = server.Accounts.FindById(targetId);
			lock (server.Accounts.Friendships)
			{
				FriendshipTypes existing;
				if (target == null || target == self || server.Accounts.FriendsOf(self.AccountId).TryGetValue(targetId, out existing) && existing == FriendshipTypes.Friend)
				{
					Log("friend request from account {0} to {1} failed", self.AccountId, targetId);
					Reply(GameServerOps.FriendRequestFailed, targetId);
					return;
				}
				server.Accounts.FriendsOf(self.AccountId)[targetId] = FriendshipTypes.FriendRequestSent;
				server.Accounts.FriendsOf(targetId)[self.AccountId] = FriendshipTypes.FriendRequest;
			}
			Log("friend request from account {0} to {1}", self.AccountId, targetId);
			Reply(GameServerOps.FriendRequestSent, FriendshipOf(target, FriendshipTypes.FriendRequestSent));
			PushTo(targetId, GameServerOps.FriendRequestReceived, FriendshipOf(self, FriendshipTypes.FriendRequest));
		}

		/// <summary>
		/// Changes the friendship between the signed-in account and the other one, if the signed-in
		/// account sees it as the expected type: both become friends (accepted), or it ends
		/// (rejected, canceled, removed). Each side is told with the other's id or row.
		/// </summary>
		void FriendshipAnswered(int otherId, FriendshipTypes expected, GameServerOps op)
		{
			if (!SignedIn(op.ToString()))
				return;
			ServerAccount self = session.Account;
			ServerAccount other = server.Accounts.FindById(otherId);
			bool accepted = op == GameServerOps.FriendRequestAccepted;
			lock (server.Accounts.Friendships)
			{
				FriendshipTypes type;
				if (other == null || !server.Accounts.FriendsOf(self.AccountId).TryGetValue(otherId, out type) || type != expected)
				{
					Log("{0} by account {1} for {2}: no such friendship; ignored", op, self.AccountId, otherId);
					return;
				}
				if (accepted)
				{
					server.Accounts.FriendsOf(self.AccountId)[otherId] = FriendshipTypes.Friend;
					server.Accounts.FriendsOf(otherId)[self.AccountId] = FriendshipTypes.Friend;
				}
				else
				{
					server.Accounts.FriendsOf(self.AccountId).Remove(otherId);
					server.Accounts.FriendsOf(otherId).Remove(self.AccountId);
				}
			}
			Log("{0}: account {1} and {2}", op, self.AccountId, otherId);
			if (accepted)
			{
				Reply(op, FriendshipOf(other, FriendshipTypes.Friend));
				PushTo(otherId, op, FriendshipOf(self, FriendshipTypes.Friend));
			}
			else
			{
				Reply(op, otherId);
				PushTo(otherId, op, self.AccountId);
			}
		}

		#endregion

		#region Private messages

		/// <summary>
		/// To a friend: the message stands in both inboxes (the sender's copy as read) and reaches
		/// the target at once if it is signed in.
		/// </summary>
		void PrivateMessageSent(GameMessage request)
		{
			if (!SignedIn("private message"))
				return;
			ServerAccount self = session.Account;
			ServerAccount target = server.Accounts.FindById(request.DestinationId);
			FriendshipTypes type = 0;
			lock (server.Accounts.Friendships)
				server.Accounts.FriendsOf(self.AccountId).TryGetValue(request.DestinationId, out type);
			if (target == null || type != FriendshipTypes.Friend)
			{
				Log("private message from account {0} to {1}: not a friend; refused", self.AccountId, request.DestinationId);
				return;
			}
			var message = new GameMessage {
				MessageId = Guid.NewGuid().ToString("N"),
				DestinationId = target.AccountId,
				SourceId = self.AccountId,
				SourceName = self.DisplayName,
				MessageType = request.MessageType,
				Timestamp = DateTime.UtcNow,
				Title = "Private Message",
				Message = request.Message
			};
			lock (target)
				target.Inbox.Add(message);
			lock (self)
				self.Inbox.Add(new GameMessage {
					MessageId = message.MessageId, DestinationId = message.DestinationId, SourceId = message.SourceId, SourceName = message.SourceName,
					MessageType = message.MessageType, Timestamp = message.Timestamp, Title = message.Title, Message = message.Message, HasViewed = true
				});
			Log("private message {0} from account {1} to {2}: {3}", message.MessageId, self.AccountId, target.AccountId, message.Message);
			PushTo(target.AccountId, GameServerOps.PrivateMessageReceived, message);
		}

		void MarkPrivateMessageAsRead(string messageId)
		{
			if (!SignedIn("mark message read"))
				return;
			lock (session.Account)
			{
				GameMessage message = session.Account.Inbox.FirstOrDefault(m => m.MessageId == messageId);
				if (message == null)
				{
					Log("message {0} not in the inbox of account {1}; not marked", messageId, session.Account.AccountId);
					return;
				}
				message.HasViewed = true;
			}
			Log("message {0} marked read by account {1}", messageId, session.Account.AccountId);
		}

		void DeletePrivateMessage(string messageId)
		{
			if (!SignedIn("delete message"))
				return;
			int removed;
			lock (session.Account)
				removed = session.Account.Inbox.RemoveAll(m => m.MessageId == messageId);
			if (removed == 0)
			{
				Log("message {0} not in the inbox of account {1}; not deleted", messageId, session.Account.AccountId);
				return;
			}
			Log("message {0} deleted by account {1}", messageId, session.Account.AccountId);
			Reply(GameServerOps.PrivateMessageDeleted, messageId);
		}

		#endregion

		#region Refer a friend

		/// <summary>
		/// The code is valid when it is the friend code of another account and the signed-in account
		/// has named no referrer yet. A submitted code is answered with the referrer's name; a
		/// confirmed one is recorded (an invalid one is answered as on submission).
		/// </summary>
		void ReferAFriend(string code, bool confirmed)
		{
			if (!SignedIn("refer a friend"))
				return;
			ServerAccount self = session.Account;
			ServerAccount referrer = null;
			try
			{
				referrer = server.Accounts.FindById(FriendCodes.Decode(code ?? string.Empty));
			}
			catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
			{
			}
			bool valid;
			lock (server.Accounts.Referrals)
			{
				valid = referrer != null && referrer != self && !server.Accounts.Referrals.ContainsKey(self.AccountId);
				if (valid && confirmed)
					server.Accounts.Referrals.Add(self.AccountId, referrer.AccountId);
			}
			Log("refer-a-friend code {0} {1} by account {2}: {3}", code, confirmed ? "confirmed" : "submitted", self.AccountId,
				valid ? "account " + referrer.AccountId + (confirmed ? " recorded as referrer" : " is the referrer") : "not valid");
			if (!confirmed || !valid)
				Reply(GameServerOps.ReferAFriendRequestResponse, new ReferAFriendResponse { CodeWasValid = valid, AccountName = valid ? referrer.DisplayName : string.Empty });
		}

		#endregion
	}
}
