// Stand-in for the game's server: battles between two connected players. The arena queue pairs two
// sessions into one battle, a duel is asked of the player it names and starts once both have sent
// their teams; during the battle each player's moves, round ends, forfeit and emotes reach the
// other, and each player's results come back with the winner's trophies moved by the client's own
// rule (its console's calctrophies). Also the arena quest's reward and the leaderboards.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.Social.Models;

namespace GameServer
{
	public sealed partial class Accounts
	{
		/// <summary>
		/// Sessions waiting for an arena opponent, each with the side it brings.
		/// </summary>
		public readonly List<KeyValuePair<Session, BattleAccountModel>> ArenaQueue = new List<KeyValuePair<Session, BattleAccountModel>>();

		public List<ServerAccount> All()
		{
			lock (this)
				return accounts.Values.ToList();
		}

		/// <summary>
		/// Duels asked and not yet started or cancelled, by their id.
		/// </summary>
		public readonly Dictionary<Guid, ServerDuel> Duels = new Dictionary<Guid, ServerDuel>();
	}

	/// <summary>
	/// A duel between two sessions: the request as the target got it, and each side once sent.
	/// </summary>
	public sealed class ServerDuel
	{
		public DuelRequestModel Request;
		public Session Source, Target;
		public BattleAccountModel SourceSide, TargetSide;
	}

	/// <summary>
	/// What two players share in one battle: their connections, who has loaded, whose round it
	/// is, and the outcome once the first result is in (the winner's id and each account's trophy
	/// change).
	/// </summary>
	public sealed class ServerMatch
	{
		public Session First, Second;
		public readonly HashSet<int> Loaded = new HashSet<int>();
		public int ActiveTeamId;
		public int Winner;
		public readonly Dictionary<int, int> Trophies = new Dictionary<int, int>();
	}

	public sealed partial class Session
	{
		/// <summary>
		/// The scene of an arena or duel battle (BattleSceneLoader names "Arena_1").
		/// </summary>
		const string ArenaScene = "Arena_1";

		/// <summary>
		/// What this connection's battle shares with another player's; null against the computer
		/// or outside battles.
		/// </summary>
		ServerMatch Match { get { return battle == null ? null : battle.Match; } }

		/// <summary>
		/// The other player of this connection's battle, or null.
		/// </summary>
		Session Opponent { get { return Match == null ? null : Match.First == this ? Match.Second : Match.First; } }

		#region Arena

		/// <summary>
		/// Queues the signed-in account for the arena with its team; a player already waiting (still
		/// online, another account) is paired with it into one battle.
		/// </summary>
		void QueueForMatch(StartBattleRequestModel request)
		{
			if (!SignedIn("arena"))
				return;
			if (request.BattleType != BattleTypes.Arena)
			{
				BattleRefused("the queue is for the arena, not " + request.BattleType);
				return;
			}
			BattleAccountModel side = TwoPlayerSide(request);
			if (side == null)
				return;
			KeyValuePair<Session, BattleAccountModel> waiting;
			lock (server.Accounts.ArenaQueue)
			{
				List<KeyValuePair<Session, BattleAccountModel>> queue = server.Accounts.ArenaQueue;
				queue.RemoveAll(e => e.Key == this || e.Value.ID == side.ID || server.Accounts.Online(e.Value.ID) != e.Key);
				if (queue.Count == 0)
				{
					queue.Add(new KeyValuePair<Session, BattleAccountModel>(this, side));
					Log("account {0} queued for the arena", side.ID);
					return;
				}
				waiting = queue[0];
				queue.RemoveAt(0);
			}
			StartTwoPlayerBattle(BattleTypes.Arena, waiting.Key, waiting.Value, side);
		}

		/// <summary>
		/// Leaves the arena queue (MultiplayerQueue's cancel).
		/// </summary>
		void DequeueForMatch()
		{
			int removed;
			lock (server.Accounts.ArenaQueue)
				removed = server.Accounts.ArenaQueue.RemoveAll(e => e.Key == this);
			Log(removed > 0 ? "left the arena queue" : "dequeue: not queued");
		}

		/// <summary>
		/// The signed-in account's side for a battle against another player, or null (with the
		/// refusal sent) when it is in a battle already or its team cannot fight.
		/// </summary>
		BattleAccountModel TwoPlayerSide(StartBattleRequestModel request)
		{
			if (battle != null)
			{
				BattleRefused("already in a battle");
				return null;
			}
			string refused;
			BattleAccountModel side;
			lock (session.Account)
				side = PlayerSide(session.Account.Data.account, request.Team, request.BattleBoostID, out refused);
			if (side == null)
				BattleRefused(refused);
			return side;
		}

		/// <summary>
		/// Issues one battle to both players: the first side begins. Each gets StartBattle with the
		/// same BattleDataModel, whose turns are timed, and each one's results are settled with the
		/// other's.
		/// </summary>
		void StartTwoPlayerBattle(BattleTypes type, Session first, BattleAccountModel firstSide, BattleAccountModel secondSide)
		{
			var data = new BattleDataModel {
				BattleGuid = Guid.NewGuid(),
				BattleType = type,
				MissionID = -1,
				PrefabName = ArenaScene,
				Player1 = firstSide,
				Player2 = secondSide,
				ActiveTeamId = firstSide.ID,
				HasShotClock = true
			};
			var shared = new ServerMatch { First = first, Second = this, ActiveTeamId = firstSide.ID };
			var issued = new ServerBattle { Data = data, Match = shared };
			issued.Reward = (account, results) => MatchReward(issued, account, results);
			first.battle = issued;
			first.Push(GameServerOps.StartBattle, data);
			StartBattle(issued);
		}

		/// <summary>
		/// The first result in settles the battle: a player who forfeited loses, else the reporter
		/// wins if it says so; the winner gains and the loser loses trophies as the client's console
		/// computes them (calctrophies). Only the arena moves trophies. Each account gets its own
		/// change when its result comes in, and an arena win counts for the arena quest (at most 12,
		/// as the client counts).
		/// </summary>
		static void MatchReward(ServerBattle ended, AccountData account, BattleResultsModel results)
		{
			ServerMatch shared = ended.Match;
			BattleDataModel data = ended.Data;
			BattleAccountModel self = data.GetAccountModel(account.AccountID);
			BattleAccountModel other = data.Player1 == self ? data.Player2 : data.Player1;
			lock (shared)
			{
				if (shared.Winner == 0)
				{
					bool won = results.Victory;
					shared.Winner = won ? self.ID : other.ID;
					BattleAccountModel winner = won ? self : other, loser = won ? other : self;
					int gain = 0, loss = 0;
					if (data.BattleType == BattleTypes.Arena)
						TrophyChange(winner.Trophies, loser.Trophies, out gain, out loss);
					shared.Trophies[winner.ID] = gain;
					shared.Trophies[loser.ID] = -loss;
				}
			}
			results.Victory = shared.Winner == self.ID;
			results.TrophyCount = shared.Trophies[self.ID];
			account.Trophies += results.TrophyCount;
			if (data.BattleType == BattleTypes.Arena && results.Victory && account.DailyQuestCounter < 12)
				account.DailyQuestCounter++;
			Session reporter = shared.First.session.Account.AccountId == self.ID ? shared.First : shared.Second;
			reporter.Log("battle {0}: account {1} {2}, trophies {3:+0;-0;0} to {4}; arena wins {5}", data.BattleGuid, self.ID, results.Victory ? "wins" : "loses", results.TrophyCount, account.Trophies, account.DailyQuestCounter);
		}

		/// <summary>
		/// The client's trophy rule (Console.SimulateTrophyCalc): 15 each, less for a winner above
		/// the loser (the difference to the power 0.42) and more for an underdog (to the power 0.48),
		/// each opponent's count taken as at least 1000, each change from 1 to 50.
		/// </summary>
		static void TrophyChange(int winnerTrophies, int loserTrophies, out int gain, out int loss)
		{
			gain = Step(winnerTrophies - Math.Max(1000, loserTrophies));
			loss = Step(Math.Max(1000, winnerTrophies) - loserTrophies);
		}

		static int Step(double diff)
		{
			double change = diff > 0 ? 15 - Math.Round(Math.Pow(diff, 0.42)) : 15 + Math.Round(Math.Pow(Math.Abs(diff), 0.48));
			return (int)Math.Max(1, Math.Min(50, change));
		}

		#endregion

		#region Two-player battles

		/// <summary>
		/// A player has loaded its battle; once both have, both are told.
		/// </summary>
		void TwoPlayerLoaded()
		{
			bool all;
			lock (Match)
			{
				Match.Loaded.Add(session.Account.AccountId);
				all = Match.Loaded.Count == 2;
			}
			Log("battle {0}: account {1} loaded{2}", battle.Data.BattleGuid, session.Account.AccountId, all ? "; both players ready" : string.Empty);
			if (all)
				ToBoth(GameServerOps.ClientAssetLoadCompleted);
		}

		/// <summary>
		/// The player's ability, {source, target, ability} by battle character ids, goes to the other
		/// player, whose client plays it on the same characters.
		/// </summary>
		void RelayAbility(UseBattleAbilityModel use)
		{
			Opponent.Push(GameServerOps.BattleAbilityUsedAction, use);
		}

		/// <summary>
		/// The player whose round it is ends it; both clients end it and start the other's.
		/// </summary>
		void EndRoundAction()
		{
			if (battle == null || Match == null)
			{
				Log("end of round outside a battle against a player; ignored");
				return;
			}
			int self = session.Account.AccountId;
			lock (Match)
			{
				if (Match.ActiveTeamId != self)
				{
					Log("battle {0}: end of round from account {1}, whose round it is not; ignored", battle.Data.BattleGuid, self);
					return;
				}
				BattleDataModel data = battle.Data;
				Match.ActiveTeamId = data.Player1.ID == self ? data.Player2.ID : data.Player1.ID;
			}
			Log("battle {0}: account {1} ends its round", battle.Data.BattleGuid, self);
			ToBoth(GameServerOps.EndRoundAction);
		}

		/// <summary>
		/// The other player's client wins the battle when this one gives up.
		/// </summary>
		void RelayForfeit()
		{
			Opponent.Push(GameServerOps.MatchForfeitAction, battle.Data.BattleGuid);
		}

		/// <summary>
		/// An emote {package, emote} goes to the other player of the battle.
		/// </summary>
		void SendEmoteRequestAction(int[] emote)
		{
			if (Opponent == null || emote == null || emote.Length != 2)
			{
				Log("emote outside a battle against a player; ignored");
				return;
			}
			Log("battle {0}: emote {1}/{2} to account {3}", battle.Data.BattleGuid, emote[0], emote[1], Opponent.session.Account.AccountId);
			Opponent.Push(GameServerOps.EmoteAction, emote);
		}

		/// <summary>
		/// An op about the battle to this player and the other; it carries the battle's id (the
		/// client reads no data from these ops).
		/// </summary>
		void ToBoth(GameServerOps op)
		{
			Reply(op, battle.Data.BattleGuid);
			Opponent.Push(op, battle.Data.BattleGuid);
		}

		#endregion

		#region Duels

		/// <summary>
		/// Asks the target for a duel: it gets DuelRequestAction with the duel's id, unless it is
		/// offline or in a battle, which the challenger is told (DuelRequestRejected with that status).
		/// </summary>
		void RequestDuel(DuelRequestModel request)
		{
			if (!SignedIn("duel"))
				return;
			Session target = server.Accounts.Online(request.TargetID);
			var duel = new DuelRequestModel {
				DuelId = Guid.NewGuid(),
				DuelStatus = DuelStates.Requested,
				SourceID = session.Account.AccountId,
				SourceName = session.Account.DisplayName,
				SourceLanguageId = session.Account.Data.account.DisplayNameLanguageId,
				TargetID = request.TargetID,
				TargetName = request.TargetName,
				TargetLanguageId = request.TargetLanguageId
			};
			if (target == null || target == this)
				duel.DuelStatus = DuelStates.TargetOffline;
			else if (target.battle != null)
				duel.DuelStatus = DuelStates.TargetInBattle;
			if (duel.DuelStatus != DuelStates.Requested)
			{
				Log("duel with account {0} refused: {1}", request.TargetID, duel.DuelStatus);
				Reply(GameServerOps.DuelRequestRejected, duel);
				return;
			}
			lock (server.Accounts.Duels)
				server.Accounts.Duels[duel.DuelId] = new ServerDuel { Request = duel, Source = this, Target = target };
			Log("duel {0}: account {1} challenges account {2}", duel.DuelId, duel.SourceID, duel.TargetID);
			target.Push(GameServerOps.DuelRequestAction, duel);
		}

		/// <summary>
		/// The duel this connection takes part in, by its id (or any, for an id of none).
		/// </summary>
		ServerDuel FindDuel(Guid duelId, bool remove)
		{
			lock (server.Accounts.Duels)
			{
				ServerDuel duel = server.Accounts.Duels.Values.FirstOrDefault(d => (duelId == Guid.Empty || d.Request.DuelId == duelId) && (d.Source == this || d.Target == this));
				if (duel != null && remove)
					server.Accounts.Duels.Remove(duel.Request.DuelId);
				if (duel == null)
					Log("no duel {0} of this player", duelId);
				return duel;
			}
		}

		/// <summary>
		/// The target accepts: both open their duel menus.
		/// </summary>
		void AcceptDuel(DuelRequestModel answer)
		{
			ServerDuel duel = FindDuel(answer.DuelId, false);
			if (duel == null || duel.Target != this)
				return;
			duel.Request.DuelStatus = DuelStates.ACCEPTED;
			Log("duel {0} accepted", duel.Request.DuelId);
			Reply(GameServerOps.DuelRequestAccepted, duel.Request);
			duel.Source.Push(GameServerOps.DuelRequestAccepted, duel.Request);
		}

		/// <summary>
		/// The target declines: the challenger is told.
		/// </summary>
		void RejectDuel(DuelRequestModel answer)
		{
			ServerDuel duel = FindDuel(answer.DuelId, true);
			if (duel == null || duel.Target != this)
				return;
			duel.Request.DuelStatus = DuelStates.Rejected;
			Log("duel {0} declined", duel.Request.DuelId);
			duel.Source.Push(GameServerOps.DuelRequestRejected, duel.Request);
		}

		/// <summary>
		/// Either player leaves the duel before it starts: the other is told.
		/// </summary>
		void CancelDuel()
		{
			ServerDuel duel = FindDuel(Guid.Empty, true);
			if (duel == null)
				return;
			Log("duel {0} cancelled", duel.Request.DuelId);
			(duel.Source == this ? duel.Target : duel.Source).Push(GameServerOps.DuelCanceled, duel.Request);
		}

		/// <summary>
		/// A player's team for the duel (DuelMenu); the battle starts once both are in, the
		/// challenger beginning.
		/// </summary>
		void DuelPlayerReady(StartBattleRequestModel request)
		{
			if (!SignedIn("duel"))
				return;
			ServerDuel duel = FindDuel(request.DuelId, false);
			if (duel == null || duel.Request.DuelStatus != DuelStates.ACCEPTED)
				return;
			BattleAccountModel side = TwoPlayerSide(request);
			if (side == null)
				return;
			lock (server.Accounts.Duels)
			{
				if (duel.Source == this)
					duel.SourceSide = side;
				else
					duel.TargetSide = side;
				if (duel.SourceSide == null || duel.TargetSide == null)
				{
					Log("duel {0}: account {1} is ready", duel.Request.DuelId, side.ID);
					return;
				}
				server.Accounts.Duels.Remove(duel.Request.DuelId);
			}
			Session other = duel.Source == this ? duel.Target : duel.Source;
			StartTwoPlayerBattle(BattleTypes.Duel, other, other == duel.Source ? duel.SourceSide : duel.TargetSide, side);
		}

		#endregion

		#region Arena quest and leaderboards

		/// <summary>
		/// Three arena wins open the arena quest's crate: one item of the game data, added to the
		/// account; the count starts again.
		/// </summary>
		void ArenaQuestReward()
		{
			if (!SignedIn("arena quest"))
				return;
			AccountData account = session.Account.Data.account;
			List<Item> items = server.GameData.Items.ToList();
			TreasureChest chest;
			lock (session.Account)
			{
				if (account.DailyQuestCounter < 3 || items.Count == 0)
				{
					Log("arena quest: {0} wins of 3; refused", account.DailyQuestCounter);
					Reply(GameServerOps.Error, "The arena quest needs three wins.");
					return;
				}
				chest = new TreasureChest { Item = items[new Random().Next(items.Count)].ID };
				AddItem(account, chest.Item, DateTime.UtcNow);
				account.DailyQuestCounter = 0;
			}
			Log("arena quest: item {0}", chest.Item);
			Reply(GameServerOps.ArenaQuestRewardReceived, chest);
		}

		/// <summary>
		/// The accounts ranked by trophies (most first; equal counts share a dense rank), as the
		/// board asks: every account, or the account and its friends;
		/// an alliance board ranks the alliances as their own leaderboard does.
		/// </summary>
		void LeaderboardData(LeaderboardTypes type)
		{
			if (!SignedIn("leaderboard"))
				return;
			var data = new LeaderboardDataModel { LeaderboardType = type, LeaderboardAccounts = new List<LeaderboardAccountDataModel>(), LeaderboardAlliances = new List<AllianceListData>() };
			bool alliances = type == LeaderboardTypes.Alliance_Now || type == LeaderboardTypes.Alliance_Recent || type == LeaderboardTypes.Alliance_AllTime || type == LeaderboardTypes.Local_Alliance || type == LeaderboardTypes.Global_Alliance;
			if (alliances)
				data.LeaderboardAlliances = AllianceRanking();
			else
			{
				IEnumerable<ServerAccount> accounts = server.Accounts.All();
				if (type == LeaderboardTypes.Account_Friends)
				{
					HashSet<int> friends;
					lock (server.Accounts.Friendships)
						friends = new HashSet<int>(server.Accounts.FriendsOf(session.Account.AccountId).Where(f => f.Value == FriendshipTypes.Friend).Select(f => f.Key));
					accounts = accounts.Where(a => a == session.Account || friends.Contains(a.AccountId));
				}
				data.LeaderboardAccounts = Ranked(accounts);
			}
			Log("leaderboard {0}: {1}", type, string.Join(", ", data.LeaderboardAccounts.Select(a => a.DenseRank + ". " + a.DisplayName + " " + a.Trophies).Concat(data.LeaderboardAlliances.Select(a => a.DenseRank + ". " + a.Name + " " + a.Trophies))));
			Reply(GameServerOps.LeaderBoardDataReceived, data);
		}

		List<LeaderboardAccountDataModel> Ranked(IEnumerable<ServerAccount> accounts)
		{
			var rows = new List<LeaderboardAccountDataModel>();
			List<ServerAccount> ranked = accounts.OrderByDescending(a => a.Data.account.Trophies).ThenBy(a => a.AccountId).ToList();
			int dense = 0, last = int.MinValue;
			for (int i = 0; i < ranked.Count; i++)
			{
				AccountData account = ranked[i].Data.account;
				if (i == 0 || account.Trophies != last)
					dense++;
				last = account.Trophies;
				rows.Add(new LeaderboardAccountDataModel {
					AccountID = ranked[i].AccountId,
					DisplayName = ranked[i].DisplayName,
					DisplayNameLanguageId = account.DisplayNameLanguageId,
					Trophies = account.Trophies,
					ActiveBattleFlag = account.ActiveBattleFlagID,
					Rank = i + 1,
					DenseRank = dense,
					PercentileRank = 100 * (ranked.Count - i) / ranked.Count
				});
			}
			return rows;
		}

		/// <summary>
		/// The arena tournament's info for the account: its own row of the players' board (trophies,
		/// rank and percentile, which the client turns into its trophy and season ranks).
		/// </summary>
		void TournamentInfo()
		{
			if (!SignedIn("tournament info"))
				return;
			LeaderboardAccountDataModel me = Ranked(server.Accounts.All()).Single(a => a.AccountID == session.Account.AccountId);
			Log("tournament info: {0}, {1} trophies, rank {2}, percentile {3}", me.DisplayName, me.Trophies, me.Rank, me.PercentileRank);
			Reply(GameServerOps.TournamentInfo, me);
		}

		#endregion
	}
}
