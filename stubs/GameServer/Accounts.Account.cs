// Stand-in for the game's server: what the accounts hold beyond sign-in: the staff's roles, the
// system messages of the mailbox and the gift chests sent between accounts (in memory only).
using System;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;

namespace GameServer
{
	public sealed partial class Accounts
	{
		int lastMessageId;
		long lastGiftId;

		public ServerAccount FindById(int accountId)
		{
			lock (this)
			{
				return accounts.Values.FirstOrDefault(a => a.AccountId == accountId);
			}
		}

		/// <summary>
		/// A new account's mailbox gets the game data's welcome message, numbered as the news
		/// screen counts its messages.
		/// </summary>
		void Welcome(ServerAccount account)
		{
			GameMessage welcome = gameData.WelcomeMessage;
			if (welcome == null)
				return;
			account.Mailbox.Add(new GameMessage {
				MessageId = (++lastMessageId).ToString(),
				DestinationId = account.AccountId,
				MessageType = MessageTypes.SYSTEM_MESSAGE,
				SourceName = welcome.SourceName,
				Timestamp = DateTime.UtcNow,
				Title = welcome.Title,
				Message = welcome.Message
			});
		}

		/// <summary>
		/// A gift chest from one account to another, pending until the recipient redeems it.
		/// </summary>
		public DailyGiftItem AddGift(ServerAccount sender, ServerAccount recipient, DailyGiftTypes type, TreasureChest chest)
		{
			DailyGiftItem gift;
			lock (this)
			{
				gift = new DailyGiftItem {
					DailyGiftID = ++lastGiftId,
					SenderID = sender.AccountId,
					SenderName = sender.DisplayName,
					RecipientID = recipient.AccountId,
					GiftType = type,
					SenderNameLanguageId = sender.Data.account.DisplayNameLanguageId
				};
			}
			lock (recipient)
			{
				recipient.Gifts.Add(gift);
				recipient.GiftChests[gift.DailyGiftID] = chest;
			}
			return gift;
		}
	}
}
