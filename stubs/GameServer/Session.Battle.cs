// Stand-in for the game's server: battles. The server issues a battle (StartBattle with its
// BattleDataModel: the sides, their teams as the accounts hold them, the scene, who begins), the
// client plays it, and the result the client reports is checked against the battle the server
// issued, rewarded by the battle's kind and applied to the account. Campaign missions start here;
// each other kind of battle builds its sides with PlayerSide/BotSide and starts through
// StartBattle with its own reward.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

namespace GameServer
{
	public sealed partial class GameData
	{
		public Mission Mission(int id) { return Find(file.Missions, m => m.ID == id); }
	}

	/// <summary>
	/// A battle the server issued, until its results are in.
	/// </summary>
	public sealed class ServerBattle
	{
		public BattleDataModel Data;

		/// <summary>
		/// Fills in what the battle's kind pays (chest, bonus loot) and changes what only that kind
		/// changes on the account; runs under the account's lock, after the result is settled.
		/// </summary>
		public Action<AccountData, BattleResultsModel> Reward;

		/// <summary>
		/// Ids of the accounts that gave up.
		/// </summary>
		public readonly HashSet<int> Forfeited = new HashSet<int>();

		/// <summary>
		/// Ids of the accounts whose battle boost was used.
		/// </summary>
		public readonly HashSet<int> BoostsUsed = new HashSet<int>();

		/// <summary>
		/// What the battle shares with the other player's connection; null against the computer.
		/// </summary>
		public ServerMatch Match;
	}

	public sealed partial class Session
	{
		/// <summary>
		/// Id of the side the server plays in a battle against the computer.
		/// </summary>
		const int BotAccountId = -1;

		/// <summary>
		/// The battle this connection plays; null outside battles.
		/// </summary>
		ServerBattle battle;

		#region Campaign

		/// <summary>
		/// A mission of the campaign at a difficulty, against the mission's team raised by the
		/// difficulty as MissionExtensions.GetReward rates it (Heroic +7 levels, Champion +15). The
		/// player begins.
		/// </summary>
		void StartMissionBattle(StartBattleRequestModel request)
		{
			if (!SignedIn("mission battle"))
				return;
			Mission mission = server.GameData.Mission(request.MissionID);
			if (mission == null)
			{
				BattleRefused("no mission " + request.MissionID);
				return;
			}
			int difficulty = Math.Max(1, request.Difficulty);
			int levels = difficulty == 2 ? 7 : difficulty >= 3 ? 15 : 0;
			BattleAccountModel player;
			lock (session.Account)
			{
				AccountData account = session.Account.Data.account;
				CompletedMission completed;
				int reached = account.CompletedMissions.TryGetValue(mission.ID, out completed) ? completed.CurrentDifficulty : 0;
				if (difficulty > reached + 1)
				{
					BattleRefused("difficulty " + difficulty + " of mission " + mission.ID + " is not open");
					return;
				}
				string refused;
				player = PlayerSide(account, request.Team, request.BattleBoostID, out refused);
				if (player == null)
				{
					BattleRefused(refused);
					return;
				}
			}
			BattleAccountModel bot = BotSide(Text(mission.NameId), mission.Team.Select(c => new CharacterData(c.CharacterId, c.Level + levels, c.Evolution) { ActiveSkinPackage = c.ActiveSkinPackage }), AITypes.Smart);

			var data = new BattleDataModel {
				BattleGuid = Guid.NewGuid(),
				BattleType = BattleTypes.Campaign,
				MissionID = mission.ID,
				Difficulty = difficulty,
				PrefabName = mission.PrefabName,
				Player1 = player,
				Player2 = bot,
				ActiveTeamId = player.ID
			};
			StartBattle(new ServerBattle { Data = data, Reward = (account, results) => MissionReward(account, mission, results) });
		}

		/// <summary>
		/// A won mission pays a chest of orbs and gold by its level (the first-win rates of
		/// MissionExtensions.GetReward, a boss mission's in a boss chest), plus the player's gold
		/// flag's share as bonus loot; the mission is completed at the difficulty with 3 stars less
		/// one per character lost, and the missions it unlocks are opened (as the client's
		/// BattleResultsServerOp records them).
		/// </summary>
		void MissionReward(AccountData account, Mission mission, BattleResultsModel results)
		{
			if (!results.Victory)
				return;
			int level = mission.MissionLevel + (results.Difficulty == 2 ? 7 : results.Difficulty >= 3 ? 15 : 0);
			int multiplier = mission.MissionType == MissionTypes.HeroChallenge || mission.MissionType == MissionTypes.Mayhem ? 5 : 1;
			results.RewardChest = new TreasureChest(level, mission.MissionType == MissionTypes.CAMPAIGN_BOSS ? ChestTypes.BOSS : ChestTypes.NORMAL) {
				Orbs = DataUtils.ConvertLevelToOrbs(level) * multiplier,
				Gold = DataUtils.ConvertLevelToGold(level) * 5 * multiplier
			};
			BattleFlag flag = server.GameData.BattleFlag(account.ActiveBattleFlagID);
			if (flag != null && flag.FlagAbilityID == BattleFlagAbilities.CHEST_GOLD)
				results.BonusLoot = results.RewardChest.Gold * flag.Potency / 100;

			foreach (int unlocked in mission.UnlockedMissionIDs ?? new List<int>())
			{
				if (!account.CompletedMissions.ContainsKey(unlocked))
					account.CompletedMissions.Add(unlocked, new CompletedMission { MissionID = unlocked, StarsEarned = new List<int> { 0, 0, 0 }, DateCompleted = DateTime.UtcNow.DateTimeToInt() });
			}
			CompletedMission completed;
			if (!account.CompletedMissions.TryGetValue(mission.ID, out completed))
			{
				completed = new CompletedMission { MissionID = mission.ID, StarsEarned = new List<int> { 0, 0, 0 } };
				account.CompletedMissions.Add(mission.ID, completed);
			}
			completed.CurrentDifficulty = Math.Max(completed.CurrentDifficulty, results.Difficulty);
			completed.DateCompleted = DateTime.UtcNow.DateTimeToInt();
			int stars = Math.Max(0, 3 - results.PlayerLosses.Count);
			if (completed.GetStarsForDifficulty(results.Difficulty) < stars)
				completed.SetStarsForDifficulty(results.Difficulty, stars);
			Log("mission {0} completed at difficulty {1} with {2} stars", mission.ID, results.Difficulty, completed.GetStarsForDifficulty(results.Difficulty));
		}

		#endregion

		#region Battles

		/// <summary>
		/// The signed-in account's side: the owned characters named, each as the account holds it
		/// (level, evolution, skin, items), with its stats at that level (BattleSystem.BuildBattleCharacter);
		/// its active flag and the boost it brings, if it owns one. Null, with the reason, when a
		/// character is not owned or not ready to fight.
		/// </summary>
		BattleAccountModel PlayerSide(AccountData account, List<int> team, int boostId, out string refused)
		{
			refused = null;
			var side = new BattleAccountModel {
				ID = account.AccountID,
				Name = session.Account.DisplayName,
				Team = new BattleTeamModel { Owner = account.AccountID },
				BattleFlagID = account.ActiveBattleFlagID,
				Trophies = account.Trophies
			};
			int owned;
			if (account.BattleBoosts.TryGetValue(boostId, out owned) && owned > 0)
				side.BattleBoostID = boostId;
			foreach (int id in (team ?? new List<int>()).Distinct())
			{
				CharacterData character;
				if (!account.Characters.TryGetValue(id, out character))
					refused = "character " + id + " not owned";
				else if (character.CompletionTime == DataUtils.MaxValue || character.CompletionTime > DateTime.UtcNow)
					refused = "character " + id + " is defeated or training";
				else
				{
					side.Team.Characters.Add(BattleCharacter(character));
					continue;
				}
				return null;
			}
			if (side.Team.Characters.Count == 0)
			{
				refused = "no team";
				return null;
			}
			return side;
		}

		/// <summary>
		/// A side the client's AI plays.
		/// </summary>
		BattleAccountModel BotSide(string name, IEnumerable<CharacterData> team, AITypes ai)
		{
			var side = new BattleAccountModel { ID = BotAccountId, Name = name, IsBot = true, AIType = ai, Team = new BattleTeamModel { Owner = BotAccountId } };
			side.Team.Characters.AddRange(team.Where(c => server.GameData.Character(c.CharacterID) != null).Select(BattleCharacter));
			return side;
		}

		BattleCharacterModel BattleCharacter(CharacterData character)
		{
			Character data = server.GameData.Character(character.CharacterID);
			return new BattleCharacterModel {
				BattleCharacterGuid = Guid.NewGuid(),
				BattleCharacterID = -1,
				CharacterID = character.CharacterID,
				Level = character.Level,
				Evolution = character.Evolution,
				ActiveSkinPackage = character.ActiveSkinPackage,
				EquippedItems = new List<int>(character.EquippedItems ?? new List<int>()),
				BaseStatMultiplier = character.BaseStatMultiplier,
				Offense = data.GetOffense(character.Level, character.Evolution),
				Defense = data.GetDefense(character.Level, character.Evolution)
			};
		}

		string Text(int stringId)
		{
			TranslatedStringModel text = server.GameData.Strings(1).Strings.FirstOrDefault(s => s.Id == stringId);
			return text == null ? string.Empty : text.Text;
		}

		/// <summary>
		/// Issues the battle to this connection: it is the battle whose results the server takes
		/// next.
		/// </summary>
		void StartBattle(ServerBattle issued)
		{
			battle = issued;
			BattleDataModel data = issued.Data;
			Log("battle {0} started: {1}, mission {2}, difficulty {3}, scene {4}; {5} [{6}] against {7} [{8}]; {9} begins", data.BattleGuid, data.BattleType, data.MissionID, data.Difficulty, data.PrefabName,
				data.Player1.Name, string.Join(",", data.Player1.Team.Characters.Select(c => c.CharacterID + "@" + c.Level)),
				data.Player2.Name, string.Join(",", data.Player2.Team.Characters.Select(c => c.CharacterID + "@" + c.Level)), data.ActiveTeamId);
			Reply(GameServerOps.StartBattle, data);
		}

		void BattleRefused(string reason)
		{
			Log("battle refused: {0}", reason);
			Reply(GameServerOps.Error, "The battle cannot start: " + reason + ".");
		}

		/// <summary>
		/// Every player of this battle has its scene and characters loaded (against the computer,
		/// the one player).
		/// </summary>
		void ClientAssetLoadAction()
		{
			if (battle == null)
			{
				Log("asset load outside a battle; ignored");
				return;
			}
			if (Opponent != null)
			{
				TwoPlayerLoaded();
				return;
			}
			Log("battle {0}: client loaded", battle.Data.BattleGuid);
			ReplyRaw(GameServerOps.ClientAssetLoadCompleted, new byte[0]);
		}

		/// <summary>
		/// The player's ability, {source, target, ability} by battle character ids (no one else
		/// plays this battle, so it goes no further).
		/// </summary>
		void BattleAbilityUsedAction(UseBattleAbilityModel use)
		{
			if (battle == null)
			{
				Log("ability outside a battle; ignored");
				return;
			}
			Log("battle {0}: ability {1} of {2} on {3}", battle.Data.BattleGuid, use.AbilityID, use.SourceID, use.TargetID);
			if (Opponent != null)
				RelayAbility(use);
		}

		/// <summary>
		/// The player's battle boost is used up: one fewer owned.
		/// </summary>
		void BattleActivateBoost(UseBattleAbilityModel use)
		{
			if (battle == null || !SignedIn("battle boost"))
				return;
			AccountData account = session.Account.Data.account;
			lock (session.Account)
			{
				BattleAccountModel side = battle.Data.GetAccountModel(account.AccountID);
				int owned;
				if (side == null || side.BattleBoostID != use.AbilityID || battle.BoostsUsed.Contains(account.AccountID) || !account.BattleBoosts.TryGetValue(use.AbilityID, out owned) || owned <= 0)
				{
					Log("battle boost {0} not brought to this battle; ignored", use.AbilityID);
					return;
				}
				battle.BoostsUsed.Add(account.AccountID);
				if (owned == 1)
					account.BattleBoosts.Remove(use.AbilityID);
				else
					account.BattleBoosts[use.AbilityID] = owned - 1;
				Log("battle {0}: boost {1} used; {2} left", battle.Data.BattleGuid, use.AbilityID, owned - 1);
			}
		}

		void MatchForfeitAction()
		{
			if (battle == null || !SignedIn("forfeit"))
				return;
			battle.Forfeited.Add(session.Account.AccountId);
			Log("battle {0}: account {1} forfeits", battle.Data.BattleGuid, session.Account.AccountId);
			if (Opponent != null)
				RelayForfeit();
		}

		/// <summary>
		/// The client's report of the battle it was issued: won unless it gave up, losses only of
		/// its own team's characters; the battle's kind pays its reward, and the chest, the bonus
		/// loot, the boost used and the characters lost are applied to the account. The results go
		/// back in BattleResults, and the battle is over.
		/// </summary>
		void SendBattleResults(BattleResultsModel reported)
		{
			if (!SignedIn("battle results"))
				return;
			if (battle == null || reported.BattleGuid != battle.Data.BattleGuid)
			{
				Log("results of battle {0}, which is not this player's; refused", reported.BattleGuid);
				Reply(GameServerOps.Error, "No such battle.");
				return;
			}
			ServerBattle ended = battle;
			battle = null;
			AccountData account = session.Account.Data.account;
			BattleAccountModel player = ended.Data.GetAccountModel(account.AccountID);
			BattleAccountModel opponent = ended.Data.Player1 == player ? ended.Data.Player2 : ended.Data.Player1;
			List<int> team = player.Team.Characters.Select(c => c.CharacterID).ToList();
			var results = new BattleResultsModel {
				BattleGuid = ended.Data.BattleGuid,
				MissionID = ended.Data.MissionID,
				Difficulty = ended.Data.Difficulty,
				Victory = reported.Victory && !ended.Forfeited.Contains(account.AccountID),
				Rounds = Math.Max(0, reported.Rounds),
				PlayerLosses = (reported.PlayerLosses ?? new List<int>()).Where(team.Contains).Distinct().ToList(),
				PlayerBoostConsumed = ended.BoostsUsed.Contains(account.AccountID)
			};
			lock (session.Account)
			{
				if (ended.Reward != null)
					ended.Reward(account, results);
				TreasureChest chest = results.RewardChest;
				if (chest != null)
				{
					account.Orbs += chest.Orbs;
					account.Gems += chest.Gems;
				}
				// Gold up to the castle's cap, as the client adds the chest's gold and the bonus.
				account.Gold = Math.Min(DataUtils.GetCastleGoldCap(account.CastleLevel), account.Gold + (chest != null ? chest.Gold : 0) + results.BonusLoot);
				if (ended.Data.BattleType != BattleTypes.EliteTournament && ended.Data.BattleType != BattleTypes.Sandbox)
				{
					foreach (int lost in results.PlayerLosses.Where(account.Characters.ContainsKey))
						account.Characters[lost].Kill();
				}
				foreach (BattleAccountModel side in new[] { player, opponent })
				{
					bool mine = side == player;
					results.Players.Add(new BattleResultsAccountModel {
						Id = side.ID, Name = side.Name, NameLanguageId = side.NameLanguageId,
						Victory = mine == results.Victory,
						BoostConsumed = ended.BoostsUsed.Contains(side.ID),
						BonusLoot = mine ? results.BonusLoot : 0,
						Losses = mine ? player.Team.Characters.Where(c => results.PlayerLosses.Contains(c.CharacterID)).Select(c => c.BattleCharacterGuid).ToList() : new List<Guid>()
					});
				}
				Log("battle {0} ended: {1} in {2} rounds, {3} lost; chest {4} gold {5} orbs, bonus {6}; account gold {7}, orbs {8}", results.BattleGuid, results.Victory ? "victory" : "defeat", results.Rounds, results.PlayerLosses.Count,
					chest == null ? 0 : chest.Gold, chest == null ? 0 : chest.Orbs, results.BonusLoot, account.Gold, account.Orbs);
			}
			Reply(GameServerOps.BattleResults, results);
			if (results.Victory)
			{
				CountProgress("BattlesWon", 1);
				CountProgress("EnemiesDefeated", opponent.Team.Characters.Count);
			}
		}

		#endregion
	}
}
