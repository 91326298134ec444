// Stand-in for the game's server: the account's own progress. The castle upgrade and its finish,
// the starting characters, achievements and daily quests (counted from what the account does),
// the daily reward, gift chests, treasure chests (the debug chest and the map chest) and gear
// crates. Each op repeats on the account what the client's own Account method has already done
// to its copy (the client changes its state before it sends), so the change holds at the next
// account data; a refused op is answered with the account's real totals.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

namespace GameServer
{
	public sealed partial class GameData
	{
		public IEnumerable<Character> Characters { get { return file.Characters ?? new List<Character>(); } }
		public IEnumerable<Achievement> Achievements { get { return file.Achievements ?? new List<Achievement>(); } }
		public Achievement Achievement(int id) { return Find(file.Achievements, a => a.AchievementID == id); }
		public DailyQuest DailyQuest(int id) { return Find(file.DailyQuests, q => q.ID == id); }
		public IEnumerable<DailyQuest> DailyQuests { get { return file.DailyQuests ?? new List<DailyQuest>(); } }
		public IEnumerable<DailyReward> DailyRewards { get { return file.DailyRewards ?? new List<DailyReward>(); } }
		public IEnumerable<Item> Items { get { return file.Items ?? new List<Item>(); } }
		public ChestFile Chest(ChestTypes type) { return Find(file.Chests, c => c.ChestType == type); }

		/// <summary>
		/// What an achievement or a daily quest counts (the data's Counts); null if nothing.
		/// </summary>
		public string Counts(bool achievement, int id)
		{
			Dictionary<int, string> counts = file.Counts == null ? null : achievement ? file.Counts.Achievements : file.Counts.DailyQuests;
			string what;
			return counts != null && counts.TryGetValue(id, out what) ? what : null;
		}
	}

	public sealed partial class Session
	{
		/// <summary>
		/// The six characters a new account picks three from (Account.SetStartingCharacters).
		/// </summary>
		static readonly int[] StartingCharacterChoices = { 44, 29, 48, 27, 50, 60 };

		#region Castle

		/// <summary>
		/// Gold for the next level; the upgrade runs for its time (Account.PurchaseCastleUpgrade).
		/// </summary>
		void CastleUpgrade()
		{
			Shop("castle upgrade", account => {
				CompleteDueCastleUpgrade(account);
				if (account.CastleUpgrading)
					return "the castle is already upgrading";
				int cost = DataUtils.GetCastleUpgradeCost(account.CastleLevel);
				if (!Pay(account, CurrencyTypes.Gold, cost))
					return "not enough gold (" + cost + ")";
				account.CastleCompletionTime = DateTime.UtcNow.AddSeconds(DataUtils.GetCastleUpgradeTimeCost(account.CastleLevel));
				account.CastleUpgrading = true;
				Log("castle upgrade from level {0} for {1} gold, done at {2:O}", account.CastleLevel, cost, account.CastleCompletionTime);
				return null;
			});
		}

		/// <summary>
		/// {gems the client paid}: the time left bought off in gems, then the new level
		/// (Account.FinishCastleUpgrade). The server charges its own price for the time it has left.
		/// </summary>
		void CastleFinishUpgrade(int[] paid)
		{
			Shop("castle finish", account => {
				if (!account.CastleUpgrading)
					return "the castle is not upgrading";
				int cost = DataUtils.ConvertTimeToGems((int)(account.CastleCompletionTime - DateTime.UtcNow).TotalSeconds);
				if (!Pay(account, CurrencyTypes.Gems, cost))
					return "not enough gems (" + cost + ")";
				CompleteCastleUpgrade(account);
				Log("castle finished for {0} gems (client paid {1}): level {2}", cost, paid != null && paid.Length > 0 ? paid[0] : 0, account.CastleLevel);
				return null;
			});
		}

		void CompleteDueCastleUpgrade(AccountData account)
		{
			if (account.CastleUpgrading && account.CastleCompletionTime <= DateTime.UtcNow)
				CompleteCastleUpgrade(account);
		}

		/// <summary>
		/// One level up, and the regular characters that unlock at the new level join the account
		/// (Account.CastleUpgradeCompleted).
		/// </summary>
		void CompleteCastleUpgrade(AccountData account)
		{
			account.CastleUpgrading = false;
			account.CastleLevel++;
			foreach (Character character in server.GameData.Characters.ToList())
			{
				if (character.IsElite || character.EventId > 0 || character.IsNPC || character.StartingLevel != account.CastleLevel
					|| (character.LinkedEliteID > 0 && account.Characters.ContainsKey(character.LinkedEliteID)))
					continue;
				AddCharacter(account, character.CharacterID);
			}
		}

		#endregion

		#region Starting characters

		/// <summary>
		/// Three of the six starting characters, at level 5, for an account that has none yet
		/// (Account.SetStartingCharacters); the client expects no answer.
		/// </summary>
		void CharacterStartingListSet(List<int> characterIds)
		{
			if (!SignedIn("starting characters"))
				return;
			AccountData account = session.Account.Data.account;
			lock (session.Account)
			{
				if (characterIds == null || characterIds.Count != 3 || account.Characters.Count > 0 || characterIds.Any(id => !StartingCharacterChoices.Contains(id)))
				{
					Log("starting characters {0} refused", characterIds == null ? "(none)" : string.Join(",", characterIds));
					return;
				}
				foreach (int id in characterIds)
				{
					CharacterData character = AddCharacter(account, id);
					if (character == null)
						continue;
					character.Level = 5;
					if (id == 44 || id == 29)
						character.CompletionTime = DataUtils.MaxValue;
				}
				Log("starting characters {0} set", string.Join(",", characterIds));
			}
		}

		#endregion

		#region Achievements and daily quests

		/// <summary>
		/// Counts what the account did (a name of the data's Counts, such as "BattlesWon" or
		/// "EnemiesDefeated") toward each achievement and each active daily quest that counts it,
		/// and sends each one's new progress. An achievement's rank is the number of its ranks the
		/// progress has reached.
		/// </summary>
		public void CountProgress(string what, int amount)
		{
			if (session == null || amount <= 0)
				return;
			AccountData account = session.Account.Data.account;
			lock (session.Account)
			{
				foreach (Achievement achievement in server.GameData.Achievements.Where(a => server.GameData.Counts(true, a.AchievementID) == what))
				{
					AchievementData data;
					if (!account.Achievements.TryGetValue(achievement.AchievementID, out data))
						account.Achievements.Add(achievement.AchievementID, data = new AchievementData { AcheivementID = achievement.AchievementID });
					data.Progress += amount;
					data.Rank = Math.Max(data.Rank, (achievement.Ranks ?? new int[0]).Count(rank => data.Progress >= rank));
					Log("achievement {0}: {1} progress {2}, rank {3}", achievement.AchievementID, what, data.Progress, data.Rank);
					Reply(GameServerOps.AchievementProgressModified, data);
				}
				foreach (DailyQuestData quest in account.DailyQuests.Where(q => q.ActivationTime < DateTime.UtcNow && server.GameData.Counts(false, q.ID) == what))
				{
					DailyQuest data = server.GameData.DailyQuest(quest.ID);
					if (data == null || quest.Progress >= data.TargetValue)
						continue;
					quest.Progress = Math.Min(data.TargetValue, quest.Progress + amount);
					Log("daily quest {0}: {1} progress {2} of {3}", quest.ID, what, quest.Progress, data.TargetValue);
					Reply(GameServerOps.DailyQuestProgressModified, quest);
				}
			}
		}

		/// <summary>
		/// The gems of the next rank reached and not yet paid (Account.RequestAchievementReward).
		/// </summary>
		void AchievementRewardRequested(int achievementId)
		{
			Shop("achievement reward", account => {
				Achievement achievement = server.GameData.Achievement(achievementId);
				AchievementData data;
				if (achievement == null || !account.Achievements.TryGetValue(achievementId, out data))
					return "no progress on achievement " + achievementId;
				if (data.Rank <= data.Rewarded || data.Rewarded >= achievement.Rewards.Length)
					return "achievement " + achievementId + " has no rank left to pay";
				account.Gems += achievement.Rewards[data.Rewarded];
				Log("achievement {0}: rank {1} paid {2} gems", achievementId, data.Rewarded + 1, achievement.Rewards[data.Rewarded]);
				data.Rewarded++;
				return null;
			});
		}

		/// <summary>
		/// The account's free quest slots filled with quests it does not hold.
		/// </summary>
		void FillDailyQuests(AccountData account)
		{
			DailyQuest free;
			while (account.DailyQuests.Count < account.DailyQuestLimit && (free = FreeDailyQuest(account)) != null)
				account.DailyQuests.Add(new DailyQuestData { ID = free.ID, ActivationTime = DateTime.UtcNow });
		}

		/// <summary>
		/// The data's first daily quest that the account does not hold.
		/// </summary>
		DailyQuest FreeDailyQuest(AccountData account)
		{
			return server.GameData.DailyQuests.FirstOrDefault(q => !account.DailyQuests.Any(held => held.ID == q.ID));
		}

		/// <summary>
		/// The reward of an active quest that reached its target; the quest starts again in a day
		/// (Account.RequestDailyQuestReward). The client credits the reward itself on the answer.
		/// </summary>
		void DailyQuestRewardRequested(int questId)
		{
			Shop("daily quest reward", account => {
				DailyQuestData quest = account.DailyQuests.FirstOrDefault(q => q.ID == questId);
				DailyQuest data = server.GameData.DailyQuest(questId);
				if (quest == null || data == null || quest.ActivationTime >= DateTime.UtcNow || quest.Progress < data.TargetValue)
				{
					Reply(GameServerOps.DailyQuestsReceived, account.DailyQuests);
					return "daily quest " + questId + " is not complete";
				}
				switch (data.RewardCurrencyType)
				{
					case CurrencyTypes.Gold: account.Gold = Math.Min(DataUtils.GetCastleGoldCap(account.CastleLevel), account.Gold + data.RewardValue); break;
					case CurrencyTypes.Gems: account.Gems += data.RewardValue; break;
					case CurrencyTypes.Orbs: account.Orbs += data.RewardValue; break;
					case CurrencyTypes.Dust: account.Dust += data.RewardValue; break;
					case CurrencyTypes.Tokens: account.Tokens += data.RewardValue; break;
				}
				quest.Progress = 0;
				quest.ActivationTime = DateTime.UtcNow.AddDays(1);
				Log("daily quest {0} collected: {1} {2}", questId, data.RewardValue, data.RewardCurrencyType);
				Reply(GameServerOps.DailyQuestRewardReceived, questId);
				return null;
			}, false);
		}

		/// <summary>
		/// An active quest swapped for one the account does not hold (Account.RequestCycleDailyQuest).
		/// </summary>
		void DailyQuestCycled(int questId)
		{
			Shop("daily quest cycle", account => {
				DailyQuestData quest = account.DailyQuests.FirstOrDefault(q => q.ID == questId && q.ActivationTime < DateTime.UtcNow);
				DailyQuest free = FreeDailyQuest(account);
				string refused = quest == null ? "no active daily quest " + questId : free == null ? "no other daily quest" : null;
				if (refused == null)
				{
					quest.ID = free.ID;
					quest.Progress = 0;
					Log("daily quest {0} cycled to {1}", questId, quest.ID);
				}
				Reply(GameServerOps.DailyQuestsReceived, account.DailyQuests);
				return refused;
			}, false);
		}

		/// <summary>
		/// A waiting quest started now for gems (Account.RequestStartDailyQuest).
		/// </summary>
		void DailyQuestStarted(int questId)
		{
			Shop("daily quest start", account => {
				foreach (DailyQuestData quest in account.DailyQuests.Where(q => q.ID == questId && q.ActivationTime >= DateTime.UtcNow))
				{
					if (!Pay(account, CurrencyTypes.Gems, TorlaNex.MightAndMayhem.Client.Data.DailyQuest.EarlyActivationCost))
						return "not enough gems";
					quest.ActivationTime = DateTime.UtcNow;
					Log("daily quest {0} started early", questId);
				}
				Reply(GameServerOps.DailyQuestsReceived, account.DailyQuests);
				return null;
			});
		}

		/// <summary>
		/// One more quest slot for gems, and a quest for it (Account.RequestUnlockDailyQuestSlot).
		/// </summary>
		void DailyQuestSlotUnlocked()
		{
			Shop("daily quest slot", account => {
				if (account.DailyQuestLimit >= TorlaNex.MightAndMayhem.Client.Data.DailyQuest.MaximumDailyQuests)
					return "every quest slot is unlocked";
				if (!Pay(account, CurrencyTypes.Gems, TorlaNex.MightAndMayhem.Client.Data.DailyQuest.EarlyUnlockSlotCost))
					return "not enough gems";
				account.DailyQuestLimit++;
				FillDailyQuests(account);
				Log("daily quest slot {0} unlocked", account.DailyQuestLimit);
				Reply(GameServerOps.DailyQuestsReceived, account.DailyQuests);
				return null;
			});
		}

		#endregion

		#region Daily reward

		/// <summary>
		/// Once a day: a battle boost, the one of the daily reward the player picked or else the
		/// data's daily battle-boost reward, named in the answer (DailyRewardReceived) and granted.
		/// </summary>
		void DailyRewardRequested(int rewardId)
		{
			Shop("daily reward", account => {
				if (account.LastDailyReward.Date >= DateTime.UtcNow.Date)
					return "the daily reward was collected today";
				List<DailyReward> boosts = server.GameData.DailyRewards.Where(r => r.RewardType == DailyRewardTypes.BattleBoost && server.GameData.BattleBoost(r.ItemId) != null).ToList();
				DailyReward reward = boosts.FirstOrDefault(r => r.DailyRewardID == rewardId) ?? boosts.FirstOrDefault();
				if (reward == null)
					return "the data has no daily battle boost";
				int owned;
				account.BattleBoosts.TryGetValue(reward.ItemId, out owned);
				account.BattleBoosts[reward.ItemId] = owned + 1;
				account.LastDailyReward = DateTime.UtcNow;
				Log("daily reward: battle boost {0}", reward.ItemId);
				Reply(GameServerOps.DailyRewardReceived, reward.ItemId);
				return null;
			}, false);
		}

		#endregion

		#region Chests and crates

		/// <summary>
		/// {chest type, level}: a chest of that type and level for the account (console sendchest).
		/// </summary>
		void HackTreasureChestAdded(int[] request)
		{
			Shop("[hack] treasure chest", account => {
				if (request == null || request.Length < 2)
					return "no chest type and level";
				return GiveChest(account, (ChestTypes)request[0], Math.Max(1, request[1]));
			}, false);
		}

		/// <summary>
		/// The map's chest once it is due, every four hours; a locked one costs 100 gems
		/// (Account.OpenMapChest, Account.ConfirmOpeningLockedChest).
		/// </summary>
		void MapOpenLockedChestRequested(bool wasLocked)
		{
			Shop("map chest", account => {
				if (account.NextMapChest > DateTime.UtcNow)
					return "the map chest is not due before " + account.NextMapChest.ToString("O");
				if (wasLocked && !Pay(account, CurrencyTypes.Gems, 100))
					return "not enough gems";
				account.NextMapChest = DateTime.UtcNow.AddHours(4);
				return GiveChest(account, wasLocked ? ChestTypes.LOCKED : ChestTypes.NORMAL, account.CastleLevel * 5);
			}, false);
		}

		/// <summary>
		/// A gear crate bought with gems (Account.PurchaseWorkshopStandardCrate/PremiumCrate): its
		/// item comes in the chest the workshop or SingleCrateModal opens.
		/// </summary>
		void WorkshopItemPurchaseCrate(ChestTypes crate)
		{
			Shop("gear crate", account => {
				ChestFile data = server.GameData.Chest(crate);
				if (data == null)
					return "the data has no " + crate;
				if (!Pay(account, CurrencyTypes.Gems, data.Cost))
					return "not enough gems";
				return GiveChest(account, crate, account.CastleLevel);
			}, false);
		}

		/// <summary>
		/// A pending gift chest opened: the chest it was sent with, else a gift chest of the
		/// account's castle level (Account.RedeemGiftChest).
		/// </summary>
		void RedeemDailyGift(long giftId)
		{
			Shop("gift chest", account => {
				DailyGiftItem gift = session.Account.Gifts.FirstOrDefault(g => g.DailyGiftID == giftId);
				if (gift == null)
					return "no gift " + giftId;
				TreasureChest chest;
				if (!session.Account.GiftChests.TryGetValue(giftId, out chest) || chest == null)
					chest = BuildChest(ChestTypes.GIFT_CHEST, account.CastleLevel);
				if (chest == null)
					return "the data has no gift chest";
				session.Account.Gifts.Remove(gift);
				session.Account.GiftChests.Remove(giftId);
				Credit(account, chest);
				Log("gift {0} from {1} redeemed: {2} gold, {3} gems, item {4}", giftId, gift.SenderName, chest.Gold, chest.Gems, chest.Item);
				Reply(GameServerOps.DailyChestRedeemed, new RedeemedDailyGiftItem { GiftItem = gift, Chest = chest });
				return null;
			}, false);
		}

		/// <summary>
		/// Every pending gift up to the given id opened, each as RedeemDailyGift opens it.
		/// </summary>
		void RedeemAllDailyGifts(long maxGiftId)
		{
			if (!SignedIn("gift chests"))
				return;
			List<long> ids;
			lock (session.Account)
				ids = session.Account.Gifts.Where(g => g.DailyGiftID <= maxGiftId).Select(g => g.DailyGiftID).ToList();
			foreach (long id in ids)
				RedeemDailyGift(id);
		}

		/// <summary>
		/// Builds the chest, credits it and sends it (TreasureChestReceived); null when done.
		/// </summary>
		string GiveChest(AccountData account, ChestTypes type, int level)
		{
			TreasureChest chest = BuildChest(type, level);
			if (chest == null)
				return "the data has no " + type + " chest";
			Credit(account, chest);
			Log("{0} chest of level {1}: {2} gold, {3} orbs, {4} gems, item {5}", type, level, chest.Gold, chest.Orbs, chest.Gems, chest.Item);
			Reply(GameServerOps.TreasureChestReceived, chest);
			return null;
		}

		/// <summary>
		/// A chest of the type and level as the data's Chests say; an item is one of the data's
		/// items of at least the chest's quality, picked at random.
		/// </summary>
		TreasureChest BuildChest(ChestTypes type, int level)
		{
			ChestFile data = server.GameData.Chest(type);
			if (data == null)
				return null;
			var chest = new TreasureChest(level, type) { Gold = data.GoldPerLevel * level, Orbs = data.OrbsPerLevel * level, Gems = data.Gems };
			List<Item> items = server.GameData.Items.Where(i => i.Quality >= data.MinQuality).ToList();
			if (data.Item && items.Count > 0)
				chest.Item = items[Random.Shared.Next(items.Count)].ID;
			return chest;
		}

		/// <summary>
		/// What a chest holds, added to the account as the client adds it when the chest is opened
		/// (gold up to the castle's cap).
		/// </summary>
		static void Credit(AccountData account, TreasureChest chest)
		{
			account.Gold = Math.Min(DataUtils.GetCastleGoldCap(account.CastleLevel), account.Gold + chest.Gold);
			account.Orbs += chest.Orbs;
			account.Gems += chest.Gems;
			account.Tokens += chest.Tokens;
			if (chest.Item > 0)
				AddItem(account, chest.Item, DateTime.UtcNow);
			if (chest.BattleBoost > 0)
			{
				int owned;
				account.BattleBoosts.TryGetValue(chest.BattleBoost, out owned);
				account.BattleBoosts[chest.BattleBoost] = owned + 1;
			}
		}

		#endregion
	}
}
