// Stand-in for the game's server: the ops of the account itself (profile items, display name,
// password reset and change), the system mailbox, the admin chest, gift chests to friends and the
// debug ops that the console's commands send (Hack...), each done to the signed-in account's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;

namespace GameServer
{
	public sealed partial class Session
	{
		#region Profile and account settings

		/// <summary>
		/// A profile item is kept on the account and comes back with its next account data.
		/// </summary>
		void ProfileItemAddOrUpdate(KeyValuePair<string, string> item)
		{
			if (!SignedIn("profile item") || item.Key == null)
				return;
			lock (session.Account)
				session.Account.Data.profile[item.Key] = item.Value ?? string.Empty;
		}

		void ProfileItemDelete(string key)
		{
			if (!SignedIn("profile item") || key == null)
				return;
			lock (session.Account)
				session.Account.Data.profile.Remove(key);
		}

		void SetDisplayName(string newName)
		{
			if (!SignedIn("display name"))
				return;
			if (string.IsNullOrWhiteSpace(newName))
			{
				Reply(GameServerOps.Error, "A display name may not be empty.");
				return;
			}
			ServerAccount account = session.Account;
			lock (account)
			{
				account.DisplayName = newName;
				account.Data.account.DisplayName = newName;
				account.Data.account.RequiresNameUpdate = false;
			}
			Log("account {0} is now named {1}", account.AccountId, newName);
			Reply(GameServerOps.SetDisplayNameCompleted, newName);
		}

		/// <summary>
		/// A registered account's password is replaced by a temporary one. The stand-in sends no
		/// mail, so the temporary password is written to the server's log.
		/// </summary>
		void ResetPassword(string email)
		{
			ServerAccount account = string.IsNullOrWhiteSpace(email) ? null : server.Accounts.FindByEmail(email);
			if (account == null)
			{
				Log("password reset for {0}: no such account", email);
				Reply(GameServerOps.AccountAuthenticationFailed, new AuthErrorResponseModel { ErrorCode = AccountServerResponseCode.ErrorResetPasswordInvalidEmail, ResponseMessage = email });
				return;
			}
			string temporary = Convert.ToHexString(RandomNumberGenerator.GetBytes(5)).ToLowerInvariant();
			lock (account)
			{
				account.SetPassword(temporary);
				account.IsTempPassword = true;
			}
			Log("password of account {0} reset; temporary password {1} (no mail is sent)", account.AccountId, temporary);
			// iLogin reads the reset's outcome from AccountAuthenticationFailed, the e-mail in its message.
			Reply(GameServerOps.AccountAuthenticationFailed, new AuthErrorResponseModel { ErrorCode = AccountServerResponseCode.SuccessResetPassword, ResponseMessage = account.Email });
		}

		void ChangePassword(string newPassword)
		{
			if (!SignedIn("password change"))
				return;
			if (string.IsNullOrEmpty(newPassword))
			{
				Reply(GameServerOps.Error, "A password may not be empty.");
				return;
			}
			lock (session.Account)
			{
				session.Account.SetPassword(newPassword);
				session.Account.IsTempPassword = false;
			}
			Log("password of account {0} changed", session.Account.AccountId);
			Reply(GameServerOps.ChangePasswordCompleted, true);
		}

		#endregion

		#region System mailbox

		void SystemMarkMessageAsRead(string messageId)
		{
			if (!SignedIn("mailbox"))
				return;
			lock (session.Account)
				foreach (GameMessage message in session.Account.Mailbox.Where(m => m.MessageId == messageId))
					message.HasViewed = true;
		}

		/// <summary>
		/// An opened message leaves the mailbox, as it leaves the client's.
		/// </summary>
		void SystemMessageOpened(string messageId)
		{
			if (!SignedIn("mailbox"))
				return;
			int removed;
			lock (session.Account)
				removed = session.Account.Mailbox.RemoveAll(m => m.MessageId == messageId);
			if (removed == 0)
			{
				Reply(GameServerOps.Error, "No system message " + messageId + ".");
				return;
			}
			Reply(GameServerOps.SystemMessageOpened, messageId);
		}

		#endregion

		#region Debug ops

		/// <summary>
		/// Adds to one of the account's counts and answers with the new total.
		/// </summary>
		void HackAdd(string what, Func<AccountData, int> get, Action<AccountData, int> set, int amount, GameServerOps reply)
		{
			if (!SignedIn(what))
				return;
			int total;
			lock (session.Account)
			{
				total = Math.Max(0, get(session.Account.Data.account) + amount);
				set(session.Account.Data.account, total);
			}
			Log("[hack] account {0}: {1} {2:+#;-#;0}, now {3}", session.Account.AccountId, what, amount, total);
			Reply(reply, total);
		}

		void HackAddGold(int amount) { HackAdd("gold", a => a.Gold, (a, v) => a.Gold = v, amount, GameServerOps.GoldModified); }
		void HackAddGems(int amount) { HackAdd("gems", a => a.Gems, (a, v) => a.Gems = v, amount, GameServerOps.GemsModified); }
		void HackAddOrbs(int amount) { HackAdd("orbs", a => a.Orbs, (a, v) => a.Orbs = v, amount, GameServerOps.OrbsModified); }
		void HackAddDust(int amount) { HackAdd("dust", a => a.Dust, (a, v) => a.Dust = v, amount, GameServerOps.DustModified); }
		void HackAddTokens(int amount) { HackAdd("tokens", a => a.Tokens, (a, v) => a.Tokens = v, amount, GameServerOps.TokensModified); }

		void HackAddCharacter(int characterId)
		{
			if (!SignedIn("character"))
				return;
			if (!server.GameData.HasCharacter(characterId))
			{
				Reply(GameServerOps.Error, "No character " + characterId + " in the game data.");
				return;
			}
			CharacterData character;
			lock (session.Account)
			{
				Dictionary<int, CharacterData> characters = session.Account.Data.account._characterData;
				if (!characters.TryGetValue(characterId, out character))
					characters[characterId] = character = new CharacterData(characterId, 1) { EquippedItems = new List<int>() };
			}
			Log("[hack] account {0}: character {1} added", session.Account.AccountId, characterId);
			Reply(GameServerOps.CharacterAdded, character);
		}

		void HackAddAllCharacters()
		{
			foreach (int characterId in server.GameData.BarracksCharacterIds)
				HackAddCharacter(characterId);
		}

		void HackSetTrophies(int trophies)
		{
			if (!SignedIn("trophies"))
				return;
			lock (session.Account)
				session.Account.Data.account.Trophies = trophies;
			Log("[hack] account {0}: trophies set to {1}", session.Account.AccountId, trophies);
			Reply(GameServerOps.TrophiesModified, trophies);
		}

		/// <summary>
		/// The daily reward is due again: its last time goes back a day.
		/// </summary>
		void HackResetDailyReward()
		{
			if (!SignedIn("daily reward"))
				return;
			lock (session.Account)
			{
				session.Account.Data.account.LastDailyReward = DateTime.UtcNow.AddDays(-1);
				session.Account.Data.account.CompletedDialogues.Clear();
			}
			Log("[hack] account {0}: daily reward reset", session.Account.AccountId);
		}

		/// <summary>
		/// The server's half of the console's debugtime: its own clock, in its log.
		/// </summary>
		void HackRequestTime()
		{
			DateTime now = DateTime.UtcNow;
			Log("[hack] server time {0:O} ({1} ticks)", now, now.Ticks);
		}

		#endregion

		#region Admin chest and gifts

		/// <summary>
		/// An admin's or moderator's chest for another account: kept as that account's pending gift
		/// and told to it at once if it is online.
		/// </summary>
		void SendAdminChest(AdminChestData chest)
		{
			if (!SignedIn("admin chest"))
				return;
			ServerAccount sender = session.Account;
			if (!sender.IsModOrAdmin)
			{
				Log("account {0} is no admin; admin chest refused", sender.AccountId);
				Reply(GameServerOps.Error, "Only an admin or moderator may send an admin chest.");
				return;
			}
			ServerAccount target = server.Accounts.FindById(chest.TargetAccountId);
			if (target == null || chest.ChestData == null)
			{
				Reply(GameServerOps.Error, "No account " + chest.TargetAccountId + " to send a chest to.");
				return;
			}
			DailyGiftItem gift = server.Accounts.AddGift(sender, target, DailyGiftTypes.AdminChest, chest.ChestData);
			Log("account {0} sent admin chest {1} to account {2}", sender.AccountId, gift.DailyGiftID, target.AccountId);
			PushTo(target.AccountId, GameServerOps.DailyGiftNotification, gift);
		}

		/// <summary>
		/// A gift chest to a friend (Account.SendGiftChest), as often as the sender's
		/// GiftChestAvailable allows: kept as the friend's pending gift, told to it at once if it is
		/// online; its chest is built when it is redeemed.
		/// </summary>
		void SendDailyGiftChest(int targetId)
		{
			if (!SignedIn("gift chest"))
				return;
			ServerAccount sender = session.Account;
			ServerAccount target = server.Accounts.FindById(targetId);
			FriendshipTypes type = 0;
			lock (server.Accounts.Friendships)
				server.Accounts.FriendsOf(sender.AccountId).TryGetValue(targetId, out type);
			string refused = target == null || type != FriendshipTypes.Friend ? "not a friend" : null;
			lock (sender)
			{
				if (refused == null && !sender.Data.account.GiftChestAvailable)
					refused = "one gift chest a day; the next in " + sender.Data.account.GiftChestCooldownRemaining;
				if (refused == null)
					sender.Data.account.LastDailyGiftSent = ServerTime.Now;
			}
			if (refused != null)
			{
				Log("gift chest from account {0} to {1} refused: {2}", sender.AccountId, targetId, refused);
				Reply(GameServerOps.Error, "Gift chest refused: " + refused + ".");
				return;
			}
			DailyGiftItem gift = server.Accounts.AddGift(sender, target, DailyGiftTypes.Chest, null);
			Log("account {0} sent gift chest {1} to account {2}", sender.AccountId, gift.DailyGiftID, target.AccountId);
			PushTo(target.AccountId, GameServerOps.DailyGiftNotification, gift);
		}

		void DailyGiftChestsRequested()
		{
			if (!SignedIn("gift chests"))
				return;
			lock (session.Account)
				Reply(GameServerOps.DailyGiftsReceived, new List<DailyGiftItem>(session.Account.Gifts));
		}

		#endregion
	}
}
