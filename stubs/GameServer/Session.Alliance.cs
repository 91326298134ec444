// Stand-in for the game's server: alliances. The server keeps every alliance (AllianceData, as the
// client loads it) with the accounts of its members and applicants; each op checks the request
// against the alliance's ranks as the client's own screens do, changes the alliance and tells the
// members that are signed in (their connections, through Accounts.Online), so an application
// reaches the leader and an accepted member, a deposit or a new announcement reaches every member.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace GameServer
{
	/// <summary>
	/// Every alliance the server holds, and the accounts that belong to or applied to one. Lock the
	/// instance around any use.
	/// </summary>
	public sealed class ServerAlliances
	{
		public readonly List<AllianceData> All = new List<AllianceData>();
		public readonly Dictionary<int, ServerAccount> Accounts = new Dictionary<int, ServerAccount>();
		public int LastId;
		public long LastChatId;

		public AllianceData Find(Guid allianceGuid)
		{
			return allianceGuid == Guid.Empty ? null : All.FirstOrDefault(a => a.AllianceGuid == allianceGuid);
		}

		public AllianceData Find(int allianceId)
		{
			return All.FirstOrDefault(a => a.AllianceId == allianceId);
		}
	}

	public sealed partial class GameData
	{
		public AllianceRaid AllianceRaid(int id) { return Find(file.AllianceRaids, r => r.Id == id); }
		public AllianceRaidEncounter AllianceRaidEncounter(int id) { return Find(file.AllianceRaidEncounters, e => e.Id == id); }
		public AllianceBoost AllianceBoost(int id) { return Find(file.AllianceBoosts, b => b.Id == id); }
		public AllianceAchievement AllianceAchievement(int id) { return Find(file.AllianceAchievements, a => a.Id == id); }

		/// <summary>
		/// What each alliance achievement counts (the data's Counts), by id: "Members", the
		/// alliance's member count, is the one the server knows.
		/// </summary>
		public Dictionary<int, string> AllianceCounts { get { return (file.Counts == null ? null : file.Counts.AllianceAchievements) ?? new Dictionary<int, string>(); } }

		/// <summary>
		/// The raid's encounter of its current stage; null after its last.
		/// </summary>
		public AllianceRaidEncounter StageEncounter(AllianceRaidData raid)
		{
			AllianceRaid data = AllianceRaid(raid.Id);
			return data == null ? null : (data.Encounters ?? new List<int>()).Select(AllianceRaidEncounter).FirstOrDefault(e => e != null && e.ProgressionOrder == raid.CurrentStage);
		}
	}

	public sealed partial class Accounts
	{
		public readonly ServerAlliances Alliances = new ServerAlliances();
	}

	public sealed partial class Session
	{
		#region Alliances

		ServerAlliances Alliances { get { return server.Accounts.Alliances; } }

		/// <summary>
		/// Runs an alliance op for the signed-in account under the alliances' lock (and the account's).
		/// </summary>
		void Alliance(string what, Action<ServerAccount, AccountData> op)
		{
			if (!SignedIn(what))
				return;
			lock (Alliances)
			lock (session.Account)
			{
				Alliances.Accounts[session.Account.AccountId] = session.Account;
				op(session.Account, session.Account.Data.account);
			}
		}

		/// <summary>
		/// The signed-in account's alliance and its own member entry; null (and logged) when it has none.
		/// </summary>
		AllianceData MyAlliance(string what, AccountData account, out AllianceMemberData me)
		{
			me = null;
			AllianceData alliance = Alliances.Find(account.AllianceGuid);
			if (alliance == null || !alliance.Members.TryGetValue(account.AccountID, out me))
			{
				Log("{0} refused: account {1} is in no alliance", what, account.AccountID);
				return null;
			}
			return alliance;
		}

		/// <summary>
		/// Sends an op to the alliance's members that are signed in: this session's own account gets
		/// it with this request's replies, the others on their connections.
		/// </summary>
		void ToMembers<T>(AllianceData alliance, GameServerOps op, T payload)
		{
			foreach (int id in alliance.Members.Keys.ToList())
				ToAccount(id, op, payload);
		}

		void ToAccount<T>(int accountId, GameServerOps op, T payload)
		{
			if (accountId == session.Account.AccountId)
			{
				Reply(op, payload);
				return;
			}
			Session other = server.Accounts.Online(accountId);
			if (other != null)
				other.Push(op, payload);
		}

		/// <summary>
		/// A line of the alliance's activity log, sent to its members.
		/// </summary>
		void Activity(AllianceData alliance, string format, params object[] args)
		{
			var entry = new AllianceLog { Timestamp = DateTime.UtcNow, Message = string.Format(format, args) };
			alliance.ActivityLog.Add(entry);
			ToMembers(alliance, GameServerOps.AllianceActivityLogModified, entry);
		}

		static AllianceMemberData NewMember(ServerAccount member, AllianceRanks rank)
		{
			return new AllianceMemberData {
				AccountId = member.AccountId,
				Name = member.DisplayName,
				Rank = rank,
				TrophyCount = member.Data.account.Trophies,
				BattleFlag = member.Data.account.ActiveBattleFlagID,
				IsOnline = true
			};
		}

		static AllianceListData ListRow(AllianceData alliance)
		{
			return new AllianceListData {
				AllianceId = alliance.AllianceId,
				Name = alliance.Name,
				Level = alliance.Level,
				MemberCount = alliance.Members.Count,
				Trophies = alliance.AllianceTrophies,
				FlagData = alliance.FlagData
			};
		}

		/// <summary>
		/// The alliances whose name holds the filter (any case); all of them for an empty filter.
		/// </summary>
		void AllianceListRequested(string filter)
		{
			List<AllianceListData> rows;
			lock (Alliances)
				rows = Alliances.All.Where(a => string.IsNullOrEmpty(filter) || a.Name.IndexOf(filter.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
					.Select(ListRow).ToList();
			Log("alliance list \"{0}\": {1} found", filter, rows.Count);
			Reply(GameServerOps.AllianceListReceived, rows);
		}

		/// <summary>
		/// The alliances ranked by their members' trophies.
		/// </summary>
		void AllianceLeaderboardRequested(LeaderboardTypes type)
		{
			Reply(GameServerOps.AllianceLeaderboardDataReceived, AllianceRanking());
		}

		List<AllianceListData> AllianceRanking()
		{
			List<AllianceListData> rows;
			lock (Alliances)
				rows = Alliances.All.Select(ListRow).OrderByDescending(r => r.Trophies).ToList();
			for (int i = 0; i < rows.Count; i++)
				rows[i].Rank = rows[i].DenseRank = i + 1;
			return rows;
		}

		/// <summary>
		/// The account's alliance as it stands, each member marked online or not.
		/// </summary>
		void AllianceDataRequested()
		{
			Alliance("alliance data", (me, account) => {
				AllianceData alliance = Alliances.Find(account.AllianceGuid);
				if (alliance == null)
				{
					Log("alliance data: account {0} is in no alliance", account.AccountID);
					return;
				}
				foreach (AllianceMemberData member in alliance.Members.Values)
					member.IsOnline = member.AccountId == account.AccountID || server.Accounts.Online(member.AccountId) != null;
				Reply(GameServerOps.AllianceDataReceived, alliance);
			});
		}

		/// <summary>
		/// A new alliance, its founder the leader, for AllianceData.CreationCost gems; the name is
		/// 3 to 14 characters (AllianceSelectionMenu) and no other alliance's. The new gem total goes
		/// back either way, as the client took the gems before asking.
		/// </summary>
		void AllianceCreated(NewAllianceModel request)
		{
			Alliance("alliance creation", (me, account) => {
				string name = request.Name == null ? string.Empty : request.Name.Trim();
				string refused = null;
				if (Alliances.Find(account.AllianceGuid) != null)
					refused = "already in an alliance";
				else if (name.Length < 3 || name.Length > 14)
					refused = "name must have 3 to 14 characters";
				else if (Alliances.All.Any(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)))
					refused = "name taken";
				else if (account.Gems < AllianceData.CreationCost)
					refused = "not enough gems";
				if (refused == null)
				{
					account.Gems -= AllianceData.CreationCost;
					var alliance = new AllianceData {
						AllianceGuid = Guid.NewGuid(),
						AllianceId = ++Alliances.LastId,
						Name = name,
						FlagData = request.Flag,
						Level = 1,
						AllianceTimestamp = DateTime.UtcNow
					};
					alliance.Init();
					alliance.Members.Add(me.AccountId, NewMember(me, AllianceRanks.Leader));
					Alliances.All.Add(alliance);
					account.AllianceGuid = alliance.AllianceGuid;
					account.PendingAllianceId = 0;
					account.LastAllianceMembership = DateTime.UtcNow;
					Log("alliance {0} \"{1}\" created by account {2}; {3} gems left", alliance.AllianceId, name, me.AccountId, account.Gems);
					Reply(GameServerOps.AllianceCreateAction, alliance);
				}
				else
				{
					Log("alliance creation refused: {0}", refused);
					Reply(GameServerOps.Error, "The alliance could not be created: " + refused + ".");
				}
				Reply(GameServerOps.CurrencyCountsModified, new int[] { account.Orbs, account.Gold, account.Gems });
			});
		}

		/// <summary>
		/// An application: kept with the alliance and sent to its members, whose leader or officers
		/// accept or reject it.
		/// </summary>
		void AllianceApplicationSubmitted(AllianceMembershipRequestModel request)
		{
			Alliance("alliance application", (me, account) => {
				AllianceData alliance = Alliances.Find(request.AllianceId);
				if (alliance == null || Alliances.Find(account.AllianceGuid) != null || alliance.Members.Count >= AllianceData.MaxMembers)
				{
					Log("alliance application to {0} refused", request.AllianceId);
					account.PendingAllianceId = 0;
					Reply(GameServerOps.AllianceApplicationRejected, me.AccountId);
					return;
				}
				WithdrawApplication(account);
				var pending = new AlliancePendingMemberData {
					AccountId = me.AccountId,
					Name = me.DisplayName,
					Message = request.Message,
					MessageLanguageId = request.MessageLanguageId,
					TrophyCount = account.Trophies,
					FlagId = account.ActiveBattleFlagID,
					Timestamp = DateTime.UtcNow
				};
				alliance.PendingMembers[me.AccountId] = pending;
				account.PendingAllianceId = alliance.AllianceId;
				Log("account {0} applied to alliance {1}", me.AccountId, alliance.AllianceId);
				ToMembers(alliance, GameServerOps.AllianceApplicationReceived, pending);
			});
		}

		void AllianceApplicationCanceled()
		{
			Alliance("alliance application cancel", (me, account) => {
				Log("account {0} withdrew its application", me.AccountId);
				WithdrawApplication(account);
			});
		}

		/// <summary>
		/// Takes back the account's pending application; the alliance's members drop it as a
		/// rejected one.
		/// </summary>
		void WithdrawApplication(AccountData account)
		{
			AllianceData alliance = Alliances.Find(account.PendingAllianceId);
			account.PendingAllianceId = 0;
			if (alliance != null && alliance.PendingMembers.Remove(account.AccountID))
				ToMembers(alliance, GameServerOps.AllianceApplicationRejected, account.AccountID);
		}

		/// <summary>
		/// The alliance's applicant, for its leader or an officer to decide on; null (logged) otherwise.
		/// </summary>
		ServerAccount Applicant(string what, AccountData account, int applicantId, out AllianceData alliance)
		{
			AllianceMemberData me;
			alliance = MyAlliance(what, account, out me);
			ServerAccount applicant;
			if (alliance == null)
				return null;
			if (me.Rank != AllianceRanks.Leader && me.Rank != AllianceRanks.Officer)
				Log("{0} refused: rank {1}", what, me.Rank);
			else if (!alliance.PendingMembers.ContainsKey(applicantId) || !Alliances.Accounts.TryGetValue(applicantId, out applicant))
				Log("{0} refused: account {1} has not applied", what, applicantId);
			else
				return applicant;
			return null;
		}

		void AllianceApplicationAccepted(int applicantId)
		{
			Alliance("alliance acceptance", (me, account) => {
				AllianceData alliance;
				ServerAccount applicant = Applicant("alliance acceptance", account, applicantId, out alliance);
				if (applicant == null)
					return;
				alliance.PendingMembers.Remove(applicantId);
				AccountData joined = applicant.Data.account;
				if (Alliances.Find(joined.AllianceGuid) != null || alliance.Members.Count >= AllianceData.MaxMembers)
				{
					Log("alliance acceptance refused: account {0} cannot join", applicantId);
					joined.PendingAllianceId = 0;
					ToMembers(alliance, GameServerOps.AllianceApplicationRejected, applicantId);
					ToAccount(applicantId, GameServerOps.AllianceApplicationRejected, applicantId);
					return;
				}
				AllianceMemberData member = NewMember(applicant, AllianceRanks.Member);
				member.IsOnline = server.Accounts.Online(applicantId) != null;
				lock (applicant)
				{
					joined.AllianceGuid = alliance.AllianceGuid;
					joined.PendingAllianceId = 0;
					joined.LastAllianceMembership = DateTime.UtcNow;
				}
				var acceptance = new AllianceMembershipAcceptanceModel { AccountId = applicantId, AllianceGuid = alliance.AllianceGuid, AllianceName = alliance.Name };
				Log("account {0} accepted account {1} into alliance {2}", me.AccountId, applicantId, alliance.AllianceId);
				ToMembers(alliance, GameServerOps.AllianceApplicationAccepted, acceptance);
				ToMembers(alliance, GameServerOps.AllianceMemberAdded, member);
				alliance.Members.Add(applicantId, member);
				ToAccount(applicantId, GameServerOps.AllianceApplicationAccepted, acceptance);
				Activity(alliance, "{0} joined the alliance.", member.Name);
				CountAllianceProgress(alliance);
			});
		}

		void AllianceApplicationRejected(int applicantId)
		{
			Alliance("alliance rejection", (me, account) => {
				AllianceData alliance;
				ServerAccount applicant = Applicant("alliance rejection", account, applicantId, out alliance);
				if (applicant == null)
					return;
				alliance.PendingMembers.Remove(applicantId);
				lock (applicant)
					applicant.Data.account.PendingAllianceId = 0;
				Log("account {0} rejected account {1}", me.AccountId, applicantId);
				ToMembers(alliance, GameServerOps.AllianceApplicationRejected, applicantId);
				ToAccount(applicantId, GameServerOps.AllianceApplicationRejected, applicantId);
			});
		}

		/// <summary>
		/// The member leaves (the client has already dropped the alliance). A leaving leader hands
		/// the lead to the next in rank; the last member's leaving ends the alliance.
		/// </summary>
		void AllianceLeft()
		{
			Alliance("leaving the alliance", (me, account) => {
				AllianceMemberData member;
				AllianceData alliance = MyAlliance("leaving the alliance", account, out member);
				account.AllianceGuid = Guid.Empty;
				account.PendingAllianceId = 0;
				if (alliance == null)
					return;
				RemoveMember(alliance, member, "left");
			});
		}

		/// <summary>
		/// Takes a member out and tells the alliance (the member too, if it is still signed in).
		/// </summary>
		void RemoveMember(AllianceData alliance, AllianceMemberData member, string how)
		{
			ToMembers(alliance, GameServerOps.AllianceMemberLeftAlliance, member.AccountId);
			alliance.Members.Remove(member.AccountId);
			Log("account {0} {1} alliance {2}", member.AccountId, how, alliance.AllianceId);
			if (alliance.Members.Count == 0)
			{
				Alliances.All.Remove(alliance);
				Log("alliance {0} has no members left and is disbanded", alliance.AllianceId);
				return;
			}
			Activity(alliance, "{0} {1} the alliance.", member.Name, how);
			if (member.Rank != AllianceRanks.Leader)
				return;
			AllianceMemberData next = alliance.Members.Values.OrderBy(m => m.Rank == AllianceRanks.Officer ? 0 : 1).First();
			// The client promotes one step at a time: Member to Officer, Officer to Leader.
			while (next.Rank != AllianceRanks.Leader)
			{
				next.Rank = next.Rank == AllianceRanks.Officer ? AllianceRanks.Leader : AllianceRanks.Officer;
				ToMembers(alliance, GameServerOps.AllianceMemberPromoted, next.AccountId);
			}
		}

		/// <summary>
		/// A member of the signed-in leader's alliance, other than the leader; null (logged) otherwise.
		/// </summary>
		AllianceMemberData OtherMember(string what, AccountData account, int memberId, bool leaderOnly, out AllianceData alliance, out AllianceMemberData me)
		{
			alliance = MyAlliance(what, account, out me);
			AllianceMemberData member;
			if (alliance == null)
				return null;
			if (memberId == account.AccountID || !alliance.Members.TryGetValue(memberId, out member))
				Log("{0} refused: {1} is no other member", what, memberId);
			else if (me.Rank != AllianceRanks.Leader && (leaderOnly || me.Rank != AllianceRanks.Officer || member.Rank != AllianceRanks.Member))
				Log("{0} refused: rank {1} over {2}", what, me.Rank, member.Rank);
			else
				return member;
			return null;
		}

		/// <summary>
		/// Leader only: a member becomes an officer; an officer becomes the leader, and the leader an officer.
		/// </summary>
		void AllianceMemberPromoted(int memberId)
		{
			Alliance("promotion", (user, account) => {
				AllianceData alliance;
				AllianceMemberData me;
				AllianceMemberData member = OtherMember("promotion", account, memberId, true, out alliance, out me);
				if (member == null)
					return;
				bool toLeader = member.Rank == AllianceRanks.Officer;
				member.Rank = toLeader ? AllianceRanks.Leader : AllianceRanks.Officer;
				ToMembers(alliance, GameServerOps.AllianceMemberPromoted, memberId);
				if (toLeader)
				{
					me.Rank = AllianceRanks.Officer;
					ToMembers(alliance, GameServerOps.AllianceMemberDemoted, me.AccountId);
				}
				Activity(alliance, "{0} is now {1}.", member.Name, member.Rank);
			});
		}

		/// <summary>
		/// Leader only: an officer becomes a member.
		/// </summary>
		void AllianceMemberDemoted(int memberId)
		{
			Alliance("demotion", (user, account) => {
				AllianceData alliance;
				AllianceMemberData me;
				AllianceMemberData member = OtherMember("demotion", account, memberId, true, out alliance, out me);
				if (member == null || member.Rank != AllianceRanks.Officer)
					return;
				member.Rank = AllianceRanks.Member;
				ToMembers(alliance, GameServerOps.AllianceMemberDemoted, memberId);
				Activity(alliance, "{0} is now {1}.", member.Name, member.Rank);
			});
		}

		/// <summary>
		/// Officers remove members, the leader anyone (GameOperations.RequestKickAllianceMember).
		/// </summary>
		void AllianceMemberRemoved(int memberId)
		{
			Alliance("removal", (user, account) => {
				AllianceData alliance;
				AllianceMemberData me;
				AllianceMemberData member = OtherMember("removal", account, memberId, false, out alliance, out me);
				if (member == null)
					return;
				ServerAccount removed;
				if (Alliances.Accounts.TryGetValue(memberId, out removed))
					lock (removed)
						removed.Data.account.AllianceGuid = Guid.Empty;
				RemoveMember(alliance, member, "was removed from");
			});
		}

		void AllianceChatMessageReceived(string text)
		{
			Alliance("alliance chat", (me, account) => {
				AllianceMemberData member;
				AllianceData alliance = MyAlliance("alliance chat", account, out member);
				if (alliance == null || string.IsNullOrEmpty(text))
					return;
				var message = new ChatMessage { MessageId = ++Alliances.LastChatId, RoomId = alliance.AllianceId, SourceId = me.AccountId, SourceName = me.DisplayName, Timestamp = DateTime.UtcNow, Message = text };
				alliance.ChatLog.Add(message);
				ToMembers(alliance, GameServerOps.AllianceChatLogModified, message);
			});
		}

		/// <summary>
		/// Leader only (AllianceMenu shows the edit button to the leader): {title, message}.
		/// </summary>
		void AllianceAnnouncementEdited(string[] announcement)
		{
			Alliance("announcement", (me, account) => {
				AllianceMemberData member;
				AllianceData alliance = MyAlliance("announcement", account, out member);
				if (alliance == null || announcement == null || announcement.Length != 2)
					return;
				if (member.Rank != AllianceRanks.Leader)
				{
					Log("announcement refused: rank {0}", member.Rank);
					return;
				}
				alliance.AnnouncementTitle = announcement[0];
				alliance.AnnouncementMessage = announcement[1];
				Log("alliance {0} announcement: {1}", alliance.AllianceId, announcement[0]);
				ToMembers(alliance, GameServerOps.AllianceAnnouncementUpdated, announcement);
			});
		}

		void AllianceGemDepositRequested(int amount)
		{
			Deposit("gem deposit", amount, CurrencyTypes.Gems);
		}

		void AllianceGoldDepositRequested(int amount)
		{
			Deposit("gold deposit", amount, CurrencyTypes.Gold);
		}

		/// <summary>
		/// Moves the member's gems or gold to the alliance's storage (gold up to its capacity); the
		/// member gets its own totals back (the client took the amount before asking), the alliance
		/// its new storage.
		/// </summary>
		void Deposit(string what, int amount, CurrencyTypes currency)
		{
			Alliance(what, (me, account) => {
				AllianceMemberData member;
				AllianceData alliance = MyAlliance(what, account, out member);
				bool gold = currency == CurrencyTypes.Gold;
				if (alliance != null && (amount <= 0 || (gold ? account.Gold : account.Gems) < amount))
					Log("{0} of {1} refused: not enough", what, amount);
				else if (alliance != null && gold && alliance.StoredGold + amount > alliance.GoldStorageCapacity)
					Log("{0} of {1} refused: the vault holds {2}", what, amount, alliance.GoldStorageCapacity);
				else if (alliance != null)
				{
					if (gold)
					{
						account.Gold -= amount;
						alliance.StoredGold += amount;
						member.GoldContributions += amount;
						ToMembers(alliance, GameServerOps.AllianceGoldStorageModified, alliance.StoredGold);
					}
					else
					{
						account.Gems -= amount;
						alliance.StoredGems += amount;
						member.GemContributions += amount;
						ToMembers(alliance, GameServerOps.AllianceGemStorageModified, alliance.StoredGems);
					}
					Log("{0}: account {1} put {2} in alliance {3}", what, me.AccountId, amount, alliance.AllianceId);
					Activity(alliance, "{0} deposited {1} {2}.", member.Name, amount, currency);
				}
				Reply(GameServerOps.CurrencyCountsModified, new int[] { account.Orbs, account.Gold, account.Gems });
			});
		}

		/// <summary>
		/// Each alliance achievement's progress, from the alliance's state as the data's Counts
		/// names it, kept at its highest; a change goes to the members.
		/// </summary>
		void CountAllianceProgress(AllianceData alliance)
		{
			foreach (KeyValuePair<int, string> counted in server.GameData.AllianceCounts)
			{
				AllianceAchievementData data;
				if (!alliance.Achievements.TryGetValue(counted.Key, out data))
					alliance.Achievements.Add(counted.Key, data = new AllianceAchievementData { Id = counted.Key });
				int progress = counted.Value == "Members" ? alliance.Members.Count : 0;
				if (data.HasCompleted || progress <= data.Progress)
					continue;
				data.Progress = progress;
				Log("alliance {0}: achievement {1} progress {2}", alliance.AllianceId, counted.Key, progress);
				ToMembers(alliance, GameServerOps.AllianceAchievementProgressModified, data);
			}
		}

		/// <summary>
		/// Runs a vault op of the signed-in account's alliance: refused (logged) when the check
		/// names a reason, as the client's own checks do.
		/// </summary>
		void Vault(string what, Func<AllianceData, AllianceMemberData, AccountData, string> check, Action<AllianceData, AllianceMemberData> op)
		{
			Alliance(what, (me, account) => {
				AllianceMemberData member;
				AllianceData alliance = MyAlliance(what, account, out member);
				string refused = alliance == null ? null : check(alliance, member, account);
				if (refused != null)
					Log("{0} refused: {1}", what, refused);
				else if (alliance != null)
					op(alliance, member);
			});
		}

		/// <summary>
		/// Captain rank or higher (AllianceMenu.PurchaseSelectedAllianceBoost) starts a boost that is
		/// not running and that the castle's level allows, for its gem Cost from the vault.
		/// </summary>
		void PurchaseAllianceBoost(int boostId)
		{
			AllianceBoost boost = server.GameData.AllianceBoost(boostId);
			Vault("alliance boost " + boostId, (alliance, member, account) => {
				AllianceBoostData running;
				return boost == null ? "no such boost"
					: member.Rank < AllianceRanks.Captain ? "rank " + member.Rank
					: account.CastleLevel < boost.LevelRequirement ? "castle level " + account.CastleLevel
					: alliance.Boosts.TryGetValue(boostId, out running) && running.StartTime.AddMinutes(boost.Duration) > DateTime.UtcNow ? "it is running"
					: alliance.StoredGems < boost.Cost ? "the vault holds " + alliance.StoredGems + " gems" : null;
			}, (alliance, member) => {
				alliance.StoredGems -= boost.Cost;
				var data = new AllianceBoostData { Id = boostId, StartTime = DateTime.UtcNow };
				alliance.Boosts[boostId] = data;
				Log("alliance {0} activated boost {1} for {2} gems; {3} left", alliance.AllianceId, boostId, boost.Cost, alliance.StoredGems);
				ToMembers(alliance, GameServerOps.AllianceGemStorageModified, alliance.StoredGems);
				ToMembers(alliance, GameServerOps.AllianceBoostActivated, data);
				Activity(alliance, "{0} activated {1}.", member.Name, Text(boost.NameId));
			});
		}

		/// <summary>
		/// The gems of an achievement whose goal the alliance has reached go to its vault, once
		/// (AllianceMenu.CollectAllianceAchievementReward); the members get it completed.
		/// </summary>
		void AllianceReward(int achievementId)
		{
			AllianceAchievement achievement = server.GameData.AllianceAchievement(achievementId);
			Vault("alliance reward " + achievementId, (alliance, member, account) => {
				AllianceAchievementData data;
				return achievement == null || !alliance.Achievements.TryGetValue(achievementId, out data) || data.Progress < achievement.Goal ? "its goal is not reached"
					: data.HasCompleted ? "it was paid" : null;
			}, (alliance, member) => {
				AllianceAchievementData data = alliance.Achievements[achievementId];
				data.HasCompleted = true;
				alliance.StoredGems += achievement.Reward;
				Log("alliance {0}: achievement {1} paid {2} gems; {3} stored", alliance.AllianceId, achievementId, achievement.Reward, alliance.StoredGems);
				ToMembers(alliance, GameServerOps.AllianceGemStorageModified, alliance.StoredGems);
				ToMembers(alliance, GameServerOps.AllianceAchievementCompleted, data);
				Activity(alliance, "{0} collected {1} gems for {2}.", member.Name, achievement.Reward, achievement.Name);
			});
		}

		/// <summary>
		/// Captain rank or higher (AllianceMenu.PurchaseAllianceUpgrade) raises the alliance a level
		/// for its UpgradeCost from the vault's gold; a level without a price is the last.
		/// </summary>
		void PurchaseAllianceUpgrade()
		{
			Vault("alliance upgrade", (alliance, member, account) => member.Rank < AllianceRanks.Captain ? "rank " + member.Rank
				: alliance.UpgradeCost == 0 ? "level " + alliance.Level + " is the last"
				: alliance.StoredGold < alliance.UpgradeCost ? "the vault holds " + alliance.StoredGold + " gold" : null,
			(alliance, member) => {
				int cost = alliance.UpgradeCost;
				alliance.StoredGold -= cost;
				alliance.Level++;
				Log("alliance {0} upgraded to level {1} for {2} gold", alliance.AllianceId, alliance.Level, cost);
				ToMembers(alliance, GameServerOps.AllianceGoldStorageModified, alliance.StoredGold);
				ToMembers(alliance, GameServerOps.AllianceLevelModified, alliance.Level);
				Activity(alliance, "{0} raised the alliance to level {1}.", member.Name, alliance.Level);
			});
		}

		#endregion

		#region Raids

		/// <summary>
		/// Captain rank or higher begins a raid (AllianceMenu.BeginRaid) at its first difficulty, for
		/// its cost in the vault's gold; the members get the raid and the vault's new gold.
		/// </summary>
		void AllianceRaidStarted(int raidId)
		{
			Alliance("raid", (me, account) => {
				AllianceMemberData member;
				AllianceData alliance = MyAlliance("raid", account, out member);
				AllianceRaid raid = server.GameData.AllianceRaid(raidId);
				if (alliance == null)
					return;
				string refused = raid == null ? "no raid " + raidId
					: member.Rank < AllianceRanks.Captain ? "rank " + member.Rank
					: alliance.ActiveRaid != null ? "a raid is under way"
					: alliance.StoredGold < raid.Cost ? "the vault holds " + alliance.StoredGold + " gold" : null;
				if (refused != null)
				{
					Log("raid {0} refused: {1}", raidId, refused);
					return;
				}
				alliance.StoredGold -= raid.Cost;
				alliance.ActiveRaid = new AllianceRaidData { Id = raid.Id, Difficulty = 1, CurrentStage = 1, CompletedEncounters = new List<int>() };
				Log("alliance {0} began raid {1} for {2} gold", alliance.AllianceId, raid.Id, raid.Cost);
				ToMembers(alliance, GameServerOps.AllianceGoldStorageModified, alliance.StoredGold);
				ToMembers(alliance, GameServerOps.AllianceRaidStarted, alliance.ActiveRaid);
				RaidLog(alliance, "{0} began the raid {1}.", member.Name, Text(raid.NameId));
			});
		}

		/// <summary>
		/// Captain rank or higher begins the raid's encounter of its current stage.
		/// </summary>
		void AllianceRaidEncounterStarted()
		{
			Alliance("raid encounter", (me, account) => {
				AllianceMemberData member;
				AllianceData alliance = MyAlliance("raid encounter", account, out member);
				if (alliance == null)
					return;
				AllianceRaidData raid = alliance.ActiveRaid;
				AllianceRaidEncounter encounter = raid == null ? null : server.GameData.StageEncounter(raid);
				string refused = encounter == null ? "no raid encounter is next"
					: member.Rank < AllianceRanks.Captain ? "rank " + member.Rank
					: raid.ActiveEncounter != null ? "an encounter is under way" : null;
				if (refused != null)
				{
					Log("raid encounter refused: {0}", refused);
					return;
				}
				raid.ActiveEncounter = new AllianceRaidEncounterData { Id = encounter.Id, StartTime = DateTime.UtcNow, HasStarted = true, Difficulty = raid.Difficulty, MaxActiveCharacters = 3 };
				Log("alliance {0}: raid encounter {1} begun", alliance.AllianceId, encounter.Id);
				ToMembers(alliance, GameServerOps.AllianceRaidEncounterStarted, raid);
				RaidLog(alliance, "{0} led the alliance into {1}.", member.Name, encounter.Name);
			});
		}

		/// <summary>
		/// A member fights the running encounter: its characters at the raid's level. A won battle
		/// completes the encounter for the alliance (the raid, after its last one) and pays the
		/// encounter's chest.
		/// </summary>
		void AllianceRaidEncounterBattle(StartBattleRequestModel request)
		{
			if (!SignedIn("raid battle"))
				return;
			AllianceRaidData raid;
			AllianceRaidEncounter encounter;
			BattleAccountModel player;
			lock (Alliances)
			lock (session.Account)
			{
				AccountData account = session.Account.Data.account;
				AllianceMemberData member;
				AllianceData alliance = MyAlliance("raid battle", account, out member);
				raid = alliance == null ? null : alliance.ActiveRaid;
				encounter = raid == null || raid.ActiveEncounter == null ? null : server.GameData.AllianceRaidEncounter(raid.ActiveEncounter.Id);
				if (encounter == null)
				{
					BattleRefused("no raid encounter is under way");
					return;
				}
				string refused;
				player = PlayerSide(account, request.Team, request.BattleBoostID, out refused);
				if (player == null)
				{
					BattleRefused(refused);
					return;
				}
				player.Team.Role = request.Role;
			}
			int level = server.GameData.AllianceRaid(raid.Id).GetRaidLevel(raid.Difficulty);
			BattleAccountModel bot = BotSide(encounter.Name, (encounter.Characters ?? new List<int>()).Select(id => new CharacterData(id, level)), AITypes.Smart);
			var data = new BattleDataModel {
				BattleGuid = Guid.NewGuid(),
				BattleType = encounter.BattleType,
				Difficulty = raid.Difficulty,
				PrefabName = encounter.EnvironmentPrefab,
				Player1 = player,
				Player2 = bot,
				ActiveTeamId = player.ID
			};
			StartBattle(new ServerBattle { Data = data, Reward = (account, results) => RaidEncounterReward(account, encounter, level, results) });
		}

		void RaidEncounterReward(AccountData account, AllianceRaidEncounter encounter, int level, BattleResultsModel results)
		{
			if (!results.Victory)
				return;
			results.RewardChest = new TreasureChest(level, TorlaNex.MightAndMayhem.Client.Models.ChestTypes.NORMAL) { Gold = DataUtils.ConvertLevelToGold(level) * 5 };
			lock (Alliances)
			{
				AllianceData alliance = Alliances.Find(account.AllianceGuid);
				AllianceRaidData raid = alliance == null ? null : alliance.ActiveRaid;
				if (raid == null || raid.ActiveEncounter == null || raid.ActiveEncounter.Id != encounter.Id)
					return;
				raid.ActiveEncounter = null;
				raid.CompletedEncounters.Add(encounter.Id);
				raid.CurrentStage++;
				ToMembers(alliance, GameServerOps.AllianceRaidEncounterCompleted, 0);
				RaidLog(alliance, "{0} won {1}.", session.Account.DisplayName, encounter.Name);
				if (server.GameData.StageEncounter(raid) != null)
					return;
				int best;
				alliance.CompletedRaids.TryGetValue(raid.Id, out best);
				alliance.CompletedRaids[raid.Id] = Math.Max(best, raid.Difficulty);
				alliance.RaidCooldowns[raid.Id] = DateTime.UtcNow;
				alliance.ActiveRaid = null;
				Log("alliance {0} completed raid {1}", alliance.AllianceId, raid.Id);
			}
		}

		/// <summary>
		/// A line of the alliance's raid log, sent to its members.
		/// </summary>
		void RaidLog(AllianceData alliance, string format, params object[] args)
		{
			var entry = new AllianceLog { Timestamp = DateTime.UtcNow, Message = string.Format(format, args) };
			alliance.RaidLog.Add(entry);
			ToMembers(alliance, GameServerOps.AllianceRaidLogModified, entry);
		}

		#endregion
	}
}
