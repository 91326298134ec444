/*
 * Holds a player account as a protobuf-net contract, covering currencies, building levels, owned
 * characters and items, daily timers and world-event wave state, each stored under an explicit
 * ProtoMember tag. Properties marked ProtoIgnore are not written to the wire. They either alias
 * tagged members, so tags 11 and 23 can be reached under other names, or they compute remaining
 * times and gem costs from ServerTime.Now and the stored timestamps. The constructor gives
 * collections, levels and timers their starting values. CommitData and ReleaseData pass the
 * instance to handler delegates that the owner attaches.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class AccountData 
	{
		[ProtoMember(1)]
		public Guid AccountGuid { get; set; }

		[ProtoMember(2)]
		public int AccountID { get; set; }

		[ProtoMember(3)]
		public int Gold { get; set; }
		
		[ProtoMember(4)]
		public int Orbs { get; set; }

		[ProtoMember(5)]
		public int Gems { get; set; }

		[ProtoMember(6)]
		public int Trophies { get; set; }

		[ProtoMember(7)]
		public int BarracksLevel { get; set; }

		[ProtoMember(8)]
		public int CastleLevel { get; set; }

		[ProtoMember(9)]
		public int ShopLevel { get; set; }

		/// <summary>
		/// Backing storage for tag 11. The _characterData and Characters properties below both read
		/// and write this same dictionary, so assigning through any of the three names replaces the
		/// one shared instance.
		/// </summary>
		[ProtoMember(11)]
		public Dictionary<int, CharacterData> _characters_Deprecated { get; set; }

		[ProtoMember(12)]
		public Dictionary<int, Models.CompletedMission> CompletedMissions { get; set; }

		[ProtoMember(13)]
		public int Rank { get; set; }

		[ProtoMember(14)]
		public int Rating { get; set; }

		/// <summary>
		/// The AccountTimestamp property below reads and writes this value under another name. The
		/// constructor sets it to ServerTime.Now.
		/// </summary>
		[ProtoMember(17)]
		public DateTime CurrentServerTime { get; set; }

		[ProtoMember(18)]
		public Models.AccountFlags Flags { get; set; }

		[ProtoMember(19)]
		public List<Int32> BattleFlags { get; set; }

		[ProtoMember(20)]
		public Dictionary<Int32, Int32> BattleBoosts { get; set; }

		[ProtoMember(21)]
		public Int32 ActiveBattleFlagID { get; set; }

		[ProtoMember(22)]
		public string DisplayName { get; set; }

		/// <summary>
		/// Backing storage for tag 23, which the Items property exposes.
		/// </summary>
		[ProtoMember(23)]
		public Dictionary<int, ItemData> _items_Deprecated { get; set; }

		[ProtoMember(24)]
		public Int32 CurrentDailyRewardId { get; set; }

		[ProtoMember(25)]
		public Dictionary<int, AchievementData> Achievements { get; set; }

		[ProtoMember(28)]
		public DateTime LastDailyReward { get; set; }

		[ProtoMember(29)]
		public DateTime NextMapChest { get; set; }

		[ProtoMember(30)]
		public DateTime LastDailyQuest { get; set; }

		[ProtoMember(31)]
		public Int32 DailyQuestCounter { get; set; }

		[ProtoMember(32)]
		public DateTime LastDailyQuestReward { get; set; }

		[ProtoMember(33)]
		public List<Int32> CompletedDialogues { get; set; }

		[ProtoMember(34)]
		public int Dust { get; set; }

		[ProtoMember(35)]
		public bool RequiresNameUpdate { get; set; }

		[ProtoMember(36)]
		public int ActiveEmotePackage { get; set; }

		[ProtoMember(37)]
		public List<int> OwnedEmotePackages { get; set; }

		[ProtoMember(38)]
		public DateTime LastDailyGiftSent { get; set; }
		
		[ProtoMember(40)]
		public int Tokens { get; set; }

		[ProtoMember(41)]
		public int EventMultiplier { get; set; }

		[ProtoMember(42)]
		public int StandardHQChance { get; set; }

		[ProtoMember(43)]
		public int PremiumHQChance { get; set; }
		
		[ProtoMember(44)]
		public List<DailyQuestData> DailyQuests { get; set; }

		[ProtoMember(45)]
		public Int32 DailyQuestLimit { get; set; }

		[ProtoMember(46)]
		public EliteTournamentData EliteTournamentData { get; set; }

		[ProtoMember(47)]
		public Guid AllianceGuid { get; set; }

		[ProtoMember(48)]
		public Int32 PendingAllianceId { get; set; }

		[ProtoMember(49)]
		public List<int> PurchasedBundles { get; set; }

		[ProtoMember(50)]
		public bool HasWiki { get; set; }

		[ProtoMember(51)]
		public bool ChatCensored { get; set; }

		[ProtoMember(53)]
		public int AutobotCounter { get; set; }

		[ProtoMember(54)]
		public Models.BattleSystem.BattleState LastBattleState { get; set; }

		[ProtoMember(58)]
		public Models.BattleSystem.BattleDataModel SandboxData { get; set; }

		[ProtoMember(59)]
		public Int32 ReferAFriendId { get; set; }

		[ProtoMember(60)]
		public Int32 TutorialProgress { get; set; }

		[ProtoMember(61)]
		public DateTime LastSaveTimestamp { get; set; }

		[ProtoMember(62)]
		public List<ContextualTutorials> ContextualTutorials { get; set; }

		[ProtoMember(63)]
		public bool ReceivedFacebookGems { get; set; }

		[ProtoMember(64)]
		public int GoldMineLevel { get; set; }
		
		[ProtoMember(65)]
		public int GemMineLevel { get; set; }

		[ProtoMember(66)]
		public int TrainingCenterLevel { get; set; }

		[ProtoMember(67)]
		public DateTime GoldmineTimer { get; set; }
		
		[ProtoMember(68)]
		public bool HasReceivedFreeTournament { get; set; }

		[ProtoMember(69)]
		public List<Int32> ArenaTournamentRewardsClaimed { get; set; }

		[ProtoMember(70)]
		public DateTime ArenaTournamentTimestamp { get; set; }

		[ProtoMember(71)]
		public Int32 UnclaimedArenaSeasonRewards { get; set; }

		[ProtoMember(72)]
		public DateTime AccountCreationTimestamp { get; set; }
		
		[ProtoMember(73)]
		public Int32 VerifiedPurchases { get; set; }
		
		[ProtoMember(74)]
		public DateTime LastAllianceMembership { get; set; }
		
		[ProtoMember(75)]
		public Int32 DisplayNameLanguageId { get; set; }
		
		[ProtoMember(76)]
		public List<Int32> DailyRewardOptions { get; set; }
		
		/// <summary>
		/// Kept separately from the tag 23 dictionary. The constructor starts it empty, and nothing
		/// shown here copies entries between the two.
		/// </summary>
		[ProtoMember(77)]
		public List<ItemData> ITems { get; set; }

		/// <summary>
		/// Kept separately from the tag 11 dictionary, and also started empty by the constructor.
		/// </summary>
		[ProtoMember(78)]
		public List<CharacterData> CHaracters { get; set; }

		[ProtoMember(81)]
		public Int32 StandardCharacterCrates { get; set; }

		[ProtoMember(82)]
		public Int32 PremiumCharacterCrates { get; set; }

		[ProtoMember(83)]
		public Int32 StandardItemCrates { get; set; }

		[ProtoMember(84)]
		public Int32 PremiumItemCrates { get; set; }

		[ProtoMember(87)]
		public bool LimitNextCharacterCrateToCastlePool { get; set; }
		
		[ProtoMember(89)]
		public Int32 ActiveLanguageId { get; set; }

		[ProtoMember(90)]
		public DateTime LastAdWatched { get; set; }

		[ProtoMember(91)]
		public DateTime LastWorldEventCompletion { get; set; }

		[ProtoMember(92)]
		public String LastOrderToken { get; set; }

		[ProtoMember(93)]
		public Int32 EliteCharacterCrates { get; set; }
		
		[ProtoMember(94)]
		public List<VerifiedPurchaseOrder> VerifiedPurchaseOrders { get; set; }

		[ProtoMember(95)]
		public bool CastleUpgrading { get; set; }

		[ProtoMember(96)]
		public DateTime CastleCompletionTime { get; set; }

		[ProtoMember(97)]
		public Models.WorldEventWaveStates WorldEventWaveState { get; set; }

		/// <summary>
		/// Anchor for both wave timers: the wave ends at start plus WorldEventWaveDuration, and
		/// downtime ends after a further WorldEventWaveDowntime.
		/// </summary>
		[ProtoMember(98)]
		public DateTime WorldEventWaveStart { get; set; }

		/// <summary>
		/// Knockout multiplier of the current wave; 1 or less means no bonus.
		/// </summary>
		[ProtoMember(99)]
		public int WorldEventWaveBonus { get; set; }

		[ProtoMember(100)]
		public TimeSpan WorldEventWaveDuration { get; set; }

		/// <summary>
		/// Pause after a wave ends before the next one can start.
		/// </summary>
		[ProtoMember(101)]
		public TimeSpan WorldEventWaveDowntime { get; set; }

		/// <summary>
		/// The server's clock when the account was sent (the same value as CurrentServerTime).
		/// </summary>
		[ProtoIgnore]
		public DateTime AccountTimestamp {
			get { return CurrentServerTime; }
			set { CurrentServerTime = value; }
		}

		/// <summary>
		/// Owned characters keyed by character id, kept under tag 11.
		/// </summary>
		[ProtoIgnore]
		public Dictionary<int, CharacterData> _characterData {
			get { return _characters_Deprecated; }
			set { _characters_Deprecated = value; }
		}

		[ProtoIgnore]
		public Dictionary<int, CharacterData> Characters {
			// A third name for the tag 11 dictionary, identical to _characterData.
			get { return _characters_Deprecated; }
			set { _characters_Deprecated = value; }
		}

		/// <summary>
		/// Owned items keyed by item id, kept under tag 23.
		/// </summary>
		[ProtoIgnore]
		public Dictionary<int, ItemData> Items {
			get { return _items_Deprecated; }
			set { _items_Deprecated = value; }
		}

		/// <summary>
		/// Not part of the contract, so its entries are not carried by serialization. The
		/// constructor creates it empty.
		/// </summary>
		[ProtoIgnore]
		public Dictionary<string, string> ProfileData { get; set; }

		/// <summary>
		/// Not serialized. These counters are read and changed through GetAnalytic, UpdateAnalytic
		/// and SetAnalytic.
		/// </summary>
		[ProtoIgnore]
		public Dictionary<AccountStatistics, int> AccountStats { get; set; }
		
		/// <summary>
		/// Passes this account to the write handler if one is attached; with no handler the call
		/// does nothing. Any persisting is done by the handler itself.
		/// </summary>
		public void CommitData() {
            if (OnWriteAccountData != null) {
                OnWriteAccountData(this);
            }
        }

        /// <summary>
        /// Passes this account to the release handler in the same way, and does nothing when none
        /// is set.
        /// </summary>
        public void ReleaseData() {
            if (OnReleaseAccountData != null) {
                OnReleaseAccountData(this);
            }
        }

		public delegate void WriteAccountDataHandler(AccountData acct);

		/// <summary>
		/// Both handlers start null, so CommitData and ReleaseData have no effect until the owner
		/// assigns them.
		/// </summary>
		[ProtoIgnore]
		public WriteAccountDataHandler OnWriteAccountData = null;
		public Action<AccountData> OnReleaseAccountData = null;

		/// <summary>
		/// Collections start empty so callers can add entries without null checks. Most timers
		/// start at ServerTime.Now, while arena, creation, alliance and world-event completion
		/// times start at DateTime.MinValue.
		/// </summary>
		public AccountData() {
			this.Rank = 1;
			this.Rating = 0;
			this.AutobotCounter = 0;
			// The chained assignment sets all four levels to 1. GemMineLevel and
			// TrainingCenterLevel are not assigned and stay 0.
			this.GoldMineLevel = this.ShopLevel = this.CastleLevel = this.BarracksLevel = 1;
			this._characters_Deprecated = new Dictionary<int, CharacterData>();
			this.CompletedMissions = new Dictionary<int, Models.CompletedMission>();
			this.ProfileData = new Dictionary<string, string>();
			this.CurrentServerTime = ServerTime.Now;
			this.BattleFlags = new List<int>();
			this.BattleBoosts = new Dictionary<int, int>();
			this._items_Deprecated = new Dictionary<int, ItemData>();
			this.Achievements = new Dictionary<int, AchievementData>();
			this.AccountStats = new Dictionary<AccountStatistics, int>();
			this.NextMapChest = ServerTime.Now;
			this.LastDailyReward = ServerTime.Now;
			this.LastDailyQuest = ServerTime.Now;
			this.LastDailyQuestReward = ServerTime.Now;
			// Backdated by exactly the one-day gift cooldown, so a new account can send a gift at
			// once: remaining = 1 day − (now − (now − 1 day)) = 0, making GiftChestAvailable true.
			this.LastDailyGiftSent = ServerTime.Now.AddDays(-1);
			this.DailyQuestCounter = 0;
			this.CompletedDialogues = new List<int>();
			this.ActiveEmotePackage = 1;
			this.OwnedEmotePackages = new List<int>();
			this.Tokens = 0;
			this.EventMultiplier = 0;
			this.StandardHQChance = 30;
			this.PremiumHQChance = 30;
			this.DailyQuests = new List<DailyQuestData>();
			this.DailyQuestLimit = 1;
			this.EliteTournamentData = new EliteTournamentData();
			this.AllianceGuid = Guid.Empty;
			this.PendingAllianceId = 0;
			this.PurchasedBundles = new List<int>();
			this.HasWiki = false;
			this.ChatCensored = false;
			this.ReferAFriendId = 0;
			this.TutorialProgress = 0;
			this.LastSaveTimestamp = ServerTime.Now;
			this.ContextualTutorials = new List<ContextualTutorials>();
			this.GoldmineTimer = ServerTime.Now;
			this.HasReceivedFreeTournament = false;
			this.ArenaTournamentRewardsClaimed = new List<int>();
			this.ArenaTournamentTimestamp = DateTime.MinValue;
			this.UnclaimedArenaSeasonRewards = 0;
			this.AccountCreationTimestamp = DateTime.MinValue;
			this.VerifiedPurchases = 0;
			this.LastAllianceMembership = DateTime.MinValue;
			this.ITems = new List<ItemData>();
			this.CHaracters = new List<CharacterData>();
			this.LastWorldEventCompletion = DateTime.MinValue;
			this.StandardCharacterCrates = 0;
			this.PremiumCharacterCrates = 0;
			this.EliteCharacterCrates = 0;
			this.StandardItemCrates = 0;
			this.PremiumItemCrates = 0;
			this.LimitNextCharacterCrateToCastlePool = false;
			this.VerifiedPurchaseOrders = new List<VerifiedPurchaseOrder>();
		}

		/// <summary>
		/// Gems that finish the castle upgrade now: the price of the seconds left, 0 when no
		/// upgrade is running.
		/// </summary>
		[ProtoIgnore]
		public int FinishCastleUpgradeCost {
			get {
				// With no upgrade running the cost is 0, whatever CastleCompletionTime holds.
				if (!this.CastleUpgrading) return 0;
				// Seconds left are truncated and floored at 0. For example, completion 90.7 s away
				// gives 90, and a completion time already past gives 0 before conversion to gems.
				return DataUtils.ConvertTimeToGems(Math.Max(0, (int)(this.CastleCompletionTime - ServerTime.Now).TotalSeconds));
			}
		}

		[ProtoIgnore]
		public TimeSpan WorldEventWaveTimeRemaining {
			get {
				// Floored at zero ticks. For a start of 10:00, a 30-minute duration and a current
				// time of 10:20, the result is 10 minutes; from 10:30 onward it is zero.
				return TimeSpan.FromTicks(Math.Max(0, (this.WorldEventWaveStart + this.WorldEventWaveDuration - ServerTime.Now).Ticks));
			}
		}

		[ProtoIgnore]
		public TimeSpan WorldEventWaveDowntimeRemaining {
			get {
				// Counts from now to the end of downtime, so it also includes any wave time still
				// running. With a 15-minute downtime, the example above gives 25 minutes at 10:20
				// and 5 minutes at 10:40.
				return TimeSpan.FromTicks(Math.Max(0, (this.WorldEventWaveStart + this.WorldEventWaveDuration + this.WorldEventWaveDowntime - ServerTime.Now).Ticks));
			}
		}

		/// <summary>
		/// Gems that skip the rest of the downtime between waves.
		/// </summary>
		[ProtoIgnore]
		public int ContinueWorldEventWaveCost {
			// Truncated to whole seconds. While a wave is still running, its time counts toward
			// the cost as well.
			get { return DataUtils.ConvertTimeToGems((int)this.WorldEventWaveDowntimeRemaining.TotalSeconds); }
		}

		[ProtoIgnore]
		public int MinimumMatchmakingLevel {
			// Returns the constant 1 regardless of any account field.
			get { return 1; }
		}

		[ProtoIgnore]
		public bool GiftChestAvailable {
			get {
				// True only once a full cooldown has passed since LastDailyGiftSent, because the
				// remaining time is clamped to exactly zero ticks.
				return (this.GiftChestCooldownRemaining.Ticks == 0);
			}
		}

		[ProtoIgnore]
		public TimeSpan GiftChestCooldownRemaining {
			get {
				// Cooldown minus the time since the last gift, floored at zero. A gift sent 18
				// hours ago leaves 6 hours; one sent 30 hours ago gives −6 hours, which is clamped
				// to 0.
				return TimeSpan.FromTicks(Math.Max(0, (this.GiftChestCooldownDuration - (ServerTime.Now - this.LastDailyGiftSent)).Ticks));
			}
		}

		[ProtoIgnore]
		public TimeSpan GiftChestCooldownDuration {
			get {
				// A fixed one-day cooldown.
				return new TimeSpan(1, 0, 0, 0);
			}
		}

		/// <summary>
		/// Returns the castle cap times the smaller of ratio and the cap's unfilled fraction, and
		/// Convert.ToInt32 rounds to the nearest integer. With a cap of 1000, Gold of 800 and a
		/// ratio of 0.5, the free fraction is 0.2, giving 200. Gold above the cap makes the
		/// fraction negative and so yields a negative amount.
		/// </summary>
		public int GetGoldStorageAmount(float ratio) {
			return Convert.ToInt32(
				DataUtils.GetCastleGoldCap(this.CastleLevel) * 
				Math.Min(
					ratio, 
					(1-(float)this.Gold/(float)DataUtils.GetCastleGoldCap(this.CastleLevel))
				)
			);
		}

		/// <summary>
		/// A statistic that was never recorded reads as 0.
		/// </summary>
		public int GetAnalytic(AccountStatistics stat) {
			if(!this.AccountStats.ContainsKey(stat)) return 0;
			return this.AccountStats[stat];
		}

		/// <summary>
		/// Adds to the stored value. A missing statistic starts at amount, the same result as
		/// adding to 0.
		/// </summary>
		public void UpdateAnalytic(AccountStatistics stat, int amount) {
			if (!this.AccountStats.ContainsKey(stat)) {
				this.AccountStats.Add(stat, amount);
			} else {
				this.AccountStats[stat] = this.AccountStats[stat] + amount;
			}
		}

		/// <summary>
		/// By default keeps the larger value: a stored 5 set to 3 stays 5. With useMaxValue false
		/// it overwrites to 3. A missing statistic stores value as given.
		/// </summary>
		public void SetAnalytic(AccountStatistics stat, int value, bool useMaxValue = true) {
			if (!this.AccountStats.ContainsKey(stat)) {
				this.AccountStats.Add(stat, value);
			} else {
				this.AccountStats[stat] = (useMaxValue ? Math.Max(this.AccountStats[stat], value) : value);
			}
		}
	}
}
