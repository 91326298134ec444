// Stand-in for the game's server: the Elite Tournament (the draft). Entry costs the fee
// (EliteTournament.EntryFee); the player drafts DraftCharacterLimit characters from three offered
// at a time and equips the drafted items, then fights with the drafted team at the tournament's
// level until it resigns, and is paid by the victories (EliteTournament.GetDraftRankRewards).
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
		public IEnumerable<BattleBoost> BattleBoosts { get { return file.BattleBoosts ?? new List<BattleBoost>(); } }
	}

	public sealed partial class Session
	{
		/// <summary>
		/// Characters offered at each pick.
		/// </summary>
		const int DraftOptionCount = 3;

		/// <summary>
		/// The fee is paid and a draft begins: every item and battle boost of the game is in the
		/// drafted pools, and the first characters are offered (the tournament data first: the
		/// client stores the options on it).
		/// </summary>
		void EnterEliteTournament()
		{
			if (!SignedIn("elite tournament"))
				return;
			EliteTournamentData draft;
			lock (session.Account)
			{
				AccountData account = session.Account.Data.account;
				if (account.EliteTournamentData != null && account.EliteTournamentData.DraftStarted)
				{
					DraftRefused("a draft is already running");
					return;
				}
				if (!Pay(account, CurrencyTypes.Gems, EliteTournament.EntryFee))
				{
					DraftRefused("the entry fee is " + EliteTournament.EntryFee + " gems");
					return;
				}
				draft = account.EliteTournamentData = new EliteTournamentData {
					DraftStarted = true,
					EquippedDraftCharacters = new Dictionary<int, List<int>>(),
					DraftedItems = server.GameData.Items.Select(i => i.ID).ToList(),
					DraftedBattleBoosts = server.GameData.BattleBoosts.Select(b => b.ID).ToList()
				};
				draft.CharacterOptions = DraftOptions(draft);
				Log("elite tournament entered for {0} gems; {1} gems left", EliteTournament.EntryFee, account.Gems);
			}
			Reply(GameServerOps.EliteTournamentDataReceived, draft);
			Reply(GameServerOps.DraftCharactersReceived, draft.CharacterOptions);
		}

		/// <summary>
		/// Characters of the game not drafted yet, picked at random.
		/// </summary>
		List<int> DraftOptions(EliteTournamentData draft)
		{
			return server.GameData.Characters.Select(c => c.CharacterID).Where(id => !draft.EquippedDraftCharacters.ContainsKey(id))
				.OrderBy(id => Random.Shared.Next()).Take(DraftOptionCount).ToList();
		}

		/// <summary>
		/// One of the offered characters joins the draft; the next ones are offered until the
		/// draft holds its limit.
		/// </summary>
		void DraftCharacterSelected(int characterId)
		{
			EliteTournamentData draft = RunningDraft("character pick");
			if (draft == null)
				return;
			lock (session.Account)
			{
				if (draft.EquippedDraftCharacters.Count >= EliteTournament.DraftCharacterLimit || draft.CharacterOptions == null || !draft.CharacterOptions.Contains(characterId))
				{
					DraftRefused("character " + characterId + " is not offered");
					return;
				}
				draft.EquippedDraftCharacters.Add(characterId, new List<int>());
				draft.CharacterOptions = draft.EquippedDraftCharacters.Count < EliteTournament.DraftCharacterLimit ? DraftOptions(draft) : new List<int>();
				Log("drafted character {0} ({1} of {2})", characterId, draft.EquippedDraftCharacters.Count, EliteTournament.DraftCharacterLimit);
			}
			if (draft.CharacterOptions.Count > 0)
				Reply(GameServerOps.DraftCharactersReceived, draft.CharacterOptions);
		}

		/// <summary>
		/// {character, item}: a drafted item goes from the pool onto a drafted character (three at
		/// most, as Account.SubmitDraftItemSelection allows).
		/// </summary>
		void DraftItemSelected(int[] selection)
		{
			EliteTournamentData draft = RunningDraft("item pick");
			if (draft == null)
				return;
			lock (session.Account)
			{
				List<int> equipped;
				if (selection == null || selection.Length < 2 || !draft.EquippedDraftCharacters.TryGetValue(selection[0], out equipped) || equipped.Count >= 3 || !draft.DraftedItems.Remove(selection[1]))
				{
					DraftRefused("that item cannot be equipped");
					return;
				}
				equipped.Add(selection[1]);
				Log("drafted item {0} on character {1}", selection[1], selection[0]);
			}
		}

		void DraftCompleted()
		{
			EliteTournamentData draft = RunningDraft("draft completion");
			if (draft == null)
				return;
			draft.DraftCompleted = true;
			Log("draft completed: characters {0}", string.Join(",", draft.EquippedDraftCharacters.Keys));
		}

		/// <summary>
		/// A tournament battle: the drafted characters named, at the tournament's level with their
		/// drafted items and a drafted boost, against three other characters of the game at that
		/// level. A win counts a victory; a character lost leaves the draft.
		/// </summary>
		void EliteTournamentStarted(StartBattleRequestModel request)
		{
			EliteTournamentData draft = RunningDraft("tournament battle");
			if (draft == null)
				return;
			List<int> team = (request.Team ?? new List<int>()).Where(id => id > 0).Distinct().ToList();
			if (!draft.DraftCompleted || team.Count == 0 || team.Any(id => !draft.EquippedDraftCharacters.ContainsKey(id)))
			{
				BattleRefused("the team is not of the completed draft");
				return;
			}
			AccountData account = session.Account.Data.account;
			var player = new BattleAccountModel {
				ID = account.AccountID,
				Name = session.Account.DisplayName,
				Team = new BattleTeamModel { Owner = account.AccountID },
				BattleFlagID = account.ActiveBattleFlagID,
				Trophies = account.Trophies,
				BattleBoostID = draft.DraftedBattleBoosts != null && draft.DraftedBattleBoosts.Contains(request.BattleBoostID) ? request.BattleBoostID : 0
			};
			player.Team.Characters.AddRange(team.Select(id => BattleCharacter(new CharacterData(id, EliteTournament.DefaultCharacterLevel, 1) { EquippedItems = new List<int>(draft.EquippedDraftCharacters[id]) })));
			List<CharacterData> opponents = server.GameData.Characters.Select(c => c.CharacterID).Where(id => !team.Contains(id)).OrderBy(id => Random.Shared.Next()).Take(3)
				.Select(id => new CharacterData(id, EliteTournament.DefaultCharacterLevel, 1)).ToList();
			var data = new BattleDataModel {
				BattleGuid = Guid.NewGuid(),
				BattleType = BattleTypes.EliteTournament,
				MissionID = -1,
				Difficulty = 1,
				PrefabName = "e1_1",
				Player1 = player,
				Player2 = BotSide("Challenger", opponents, AITypes.Smart),
				ActiveTeamId = player.ID
			};
			StartBattle(new ServerBattle { Data = data, Reward = (owner, results) => TournamentBattleEnded(owner.EliteTournamentData, results) });
		}

		/// <summary>
		/// A tournament battle pays nothing of its own, but its results carry a chest, as
		/// BattleResults_EliteTournament reads one also on a defeat.
		/// </summary>
		static void TournamentBattleEnded(EliteTournamentData draft, BattleResultsModel results)
		{
			results.RewardChest = new TreasureChest(EliteTournament.DefaultCharacterLevel, ChestTypes.EMPTY);
			if (draft == null)
				return;
			if (results.Victory)
				draft.CurrentVictories++;
			foreach (int lost in results.PlayerLosses)
				draft.EquippedDraftCharacters.Remove(lost);
		}

		/// <summary>
		/// The player resigns: a standard gear crate a rank and the premium ones its victories
		/// earn, credited to the account, and the draft is over.
		/// </summary>
		void EliteTournamentFinished()
		{
			EliteTournamentData draft = RunningDraft("tournament reward");
			if (draft == null)
				return;
			var chests = new List<TreasureChest>();
			lock (session.Account)
			{
				AccountData account = session.Account.Data.account;
				EliteTournamentReward reward = EliteTournament.GetDraftRankRewards(draft.CurrentVictories);
				for (int i = 0; i < reward.StandardCrates + reward.PremiumCrates; i++)
				{
					TreasureChest chest = BuildChest(i < reward.StandardCrates ? ChestTypes.StandardGear : ChestTypes.PremiumGear, 1);
					if (chest == null)
						continue;
					Credit(account, chest);
					chests.Add(chest);
				}
				account.EliteTournamentData = new EliteTournamentData();
				Log("elite tournament over after {0} victories: {1} crates", draft.CurrentVictories, chests.Count);
			}
			Reply(GameServerOps.EliteTournamentRewardReceived, chests);
		}

		void HackResetDraft()
		{
			if (!SignedIn("draft reset"))
				return;
			lock (session.Account)
				session.Account.Data.account.EliteTournamentData = new EliteTournamentData();
			Log("draft reset");
		}

		EliteTournamentData RunningDraft(string what)
		{
			if (!SignedIn(what))
				return null;
			EliteTournamentData draft = session.Account.Data.account.EliteTournamentData;
			if (draft != null && draft.DraftStarted)
				return draft;
			DraftRefused(what + " outside a draft");
			return null;
		}

		void DraftRefused(string reason)
		{
			Log("draft: {0}; refused", reason);
			Reply(GameServerOps.Error, "The Elite Tournament refused: " + reason + ".");
		}
	}
}
