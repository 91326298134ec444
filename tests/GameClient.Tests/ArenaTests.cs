using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Two players on one GameServer: the game (a new device's guest account, started as StartTests
/// starts it) and a second device that speaks the game's wire protocol itself (SocialTests'
/// OtherDevice), as another copy of the game would: the arena, duels, emotes, the arena quest and
/// the leaderboards.
/// </summary>
[Collection("Engine")]
public class ArenaTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	static readonly List<int> Team = new List<int> { 5, 2, 1 };

	readonly StartTests start;
	readonly SocialTests.OtherDevice remote;

	public ArenaTests(StartTests.GameServerProcess server)
	{
		start = new StartTests(server);
		start.StartToTheLoginScreen();
		remote = new SocialTests.OtherDevice(server.TcpPort);
	}

	public void Dispose()
	{
		if (BattleManager.HasInstance)
			BattleManager.Instance.OnClose();
		remote.Dispose();
		start.Dispose();
	}

	[Fact]
	public void Arena_PairsTwoQueuedPlayers_RelaysTheirMovesAndEmotes_AndMovesBothTrophies()
	{
		// A player who leaves the queue is not paired.
		GameOperations.RequestEnqueueForMatch(Team);
		GameOperations.RequestDequeueForMatch();
		remote.Send(GameClientOps.StartBattle, new StartBattleRequestModel { BattleType = BattleTypes.Arena, Team = Team });
		Thread.Sleep(300);
		GameOperations.RequestEnqueueForMatch(Team);
		BattleManager bm = Begin(BattleTypes.Arena);
		Assert.Equal(remote.AccountId, bm.CurrentTeamID);

		// The remote player's ability lands here; its end of round starts the game's round.
		CharacterManager target = bm.CharacterManagers.First(cm => cm.CachedAccount.ID == Account.AccountID);
		remote.Send(GameClientOps.BattleAbilityUsedAction, new UseBattleAbilityModel { SourceID = 0, TargetID = target.CachedCharacter.BattleCharacterID, AbilityID = 1 });
		StartTests.RunUntil(() => target.Defense < target.CachedCharacter.Defense, "the remote ability's damage");
		remote.Send(GameClientOps.EndRoundAction, 0);
		Assert.Equal(bm.CachedBattleData.BattleGuid, remote.Expect<Guid>(GameServerOps.EndRoundAction));
		StartTests.RunUntil(() => bm.CurrentTeamID == Account.AccountID, "the game's round");

		// The game's ability and emote reach the remote player; the HUD offers emotes in the arena.
		// On a first launch a touch on the caster's node shows end turn and forfeit (the arena is no
		// campaign mission, so the first mission's tutorial does not hold them back).
		Assert.True(APBattleHUD.instance.EmoteButton.activeSelf);
		CharacterManager caster = bm.CharacterManagers.First(cm => cm.CachedAccount.ID == Account.AccountID && cm.CachedCharacter.CharacterID == 5);
		StartTests.RunUntil(() => caster._Clickable.CanClick, "the game's characters taking touches");
		caster.UIBattleCharacterNode.OnPress(false);
		Assert.True(APBattleHUD.instance.EndTurnButton.gameObject.activeSelf && APBattleHUD.instance.ForfeitButton.gameObject.activeSelf);
		bm.Targeted = bm.CharacterManagers.First(cm => cm.CachedAccount.ID == remote.AccountId);
		caster.AllAbilities.First(a => a.AbilityRef.ID == 1).Activate();
		UseBattleAbilityModel used = remote.Expect<UseBattleAbilityModel>(GameServerOps.BattleAbilityUsedAction);
		Assert.Equal(new[] { caster.CachedCharacter.BattleCharacterID, bm.Targeted.CachedCharacter.BattleCharacterID, 1 }, new[] { used.SourceID, used.TargetID, used.AbilityID });
		EmoteMenu.Show();
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<EmoteMenu>().Length > 0, "the emote menu");
		UnityEngine.Object.FindObjectsOfType<EmoteMenu>()[0].OnEmoteTapped(3);
		Assert.Equal(new[] { Account.ActiveEmotePackage, 3 }, remote.Expect<int[]>(GameServerOps.EmoteAction));

		// The remote player gives up: the game wins, both get their results, the trophies move by the
		// client's rule (both at 0: the winner +43, the loser -1).
		remote.Send(GameClientOps.MatchForfeitAction, 0);
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<BattleResults_Arena>().Length > 0, "the arena results");
		remote.Send(GameClientOps.SendBattleResults, new BattleResultsModel { BattleGuid = bm.CachedBattleData.BattleGuid, Victory = true });
		BattleResultsModel lost = remote.Expect<BattleResultsModel>(GameServerOps.BattleResults);
		Assert.False(lost.Victory);
		Assert.Equal(-1, lost.TrophyCount);
		Assert.Equal(43, BattleSystem.GetBattleResults(lost.BattleGuid).TrophyCount);
		Assert.Equal(1, Account.account.DailyQuestCounter);
	}

	[Fact]
	public void Duel_ReachesTheTarget_ARejectionShowsToTheChallenger_AnAcceptedOneIsFought()
	{
		Action request = () => GameOperations.RequestDuel(new DuelRequestModel { DuelStatus = DuelStates.Requested, SourceID = Account.AccountID, SourceName = Account.DisplayName, TargetID = remote.AccountId, TargetName = "Remote" });

		request();
		DuelRequestModel asked = remote.Expect<DuelRequestModel>(GameServerOps.DuelRequestAction);
		Assert.Equal(Account.AccountID, asked.SourceID);
		remote.Send(GameClientOps.DuelRequestRejected, asked);
		StartTests.RunUntil(() => iAlert.ActiveAlert != null, "the rejection");
		Assert.Equal("Duel Declined", iAlert.ActiveAlert._Title.text);
		Assert.True(MultiplayerQueue.ActiveModal == null);

		request();
		asked = remote.Expect<DuelRequestModel>(GameServerOps.DuelRequestAction);
		remote.Send(GameClientOps.DuelRequestAccepted, asked);
		Assert.Equal(DuelStates.ACCEPTED, remote.Expect<DuelRequestModel>(GameServerOps.DuelRequestAccepted).DuelStatus);
		StartTests.RunUntil(() => DuelMenu.ActiveInstance != null, "the duel menu");
		remote.Send(GameClientOps.DuelBattleStarted, new StartBattleRequestModel { BattleType = BattleTypes.Duel, DuelId = asked.DuelId, Team = Team });
		// The fighter picker offers the account's fighters, the strongest first.
		StartTests.Press(DuelMenu.ActiveInstance, "characterSlot1");
		StartTests.RunUntil(() => ModalSelectCharacter.ActiveInstance != null, "the fighter picker");
		var opened = Stopwatch.StartNew();
		StartTests.RunUntil(() => opened.Elapsed.TotalSeconds > 0.5, "the picker's opening");
		ModalSelectCharacter.ActiveInstance.OnConfirmSelection();
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ModalSelectCharacter>().Length == 0, "the picker closed");
		StartTests.Press(DuelMenu.ActiveInstance, "startBattle");
		BattleManager bm = Begin(BattleTypes.Duel);
		Assert.Equal(new[] { 5 }, bm.CachedBattleData.GetPlayerAccount().Team.Characters.Select(c => c.CharacterID));

		remote.Send(GameClientOps.MatchForfeitAction, 0);
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<BattleResults_Duel>().Length > 0, "the duel results");
		Assert.True(BattleSystem.GetBattleResults(bm.CachedBattleData.BattleGuid).Victory);
	}

	[Fact]
	public void ArenaQuest_AfterThreeWins_GivesItsItem()
	{
		for (int win = 0; win < 3; win++)
		{
			remote.Send(GameClientOps.StartBattle, new StartBattleRequestModel { BattleType = BattleTypes.Arena, Team = Team });
			Thread.Sleep(300);
			GameOperations.RequestEnqueueForMatch(Team);
			BattleManager bm = Begin(BattleTypes.Arena);
			Guid battle = bm.CachedBattleData.BattleGuid;
			remote.Send(GameClientOps.MatchForfeitAction, 0);
			StartTests.RunUntil(() => BattleSystem.GetBattleResults(battle) != null && BattleSystem.GetBattleResults(battle).TrophyCount > 0, "the results");
			remote.Send(GameClientOps.SendBattleResults, new BattleResultsModel { BattleGuid = battle });
			remote.Expect<BattleResultsModel>(GameServerOps.BattleResults);
			BattleManager.Instance.OnClose();
			iManager.ClearAllUI(true);
		}
		Assert.Equal(3, Account.account.DailyQuestCounter);

		ArenaQuestModal.Show();
		StartTests.RunUntil(() => ArenaQuestModal.ActiveInstance != null, "the arena quest");
		var opened = Stopwatch.StartNew();
		StartTests.RunUntil(() => opened.Elapsed.TotalSeconds > 2, "the end of the intro");
		StartTests.Press(ArenaQuestModal.ActiveInstance, "collectReward");
		StartTests.RunUntil(() => ArenaQuestModal.ActiveInstance.ItemName.enabled, "the reward");
		Assert.Equal(0, Account.account.DailyQuestCounter);
		Assert.True(Account.account.Items.Count > 0);
	}

	[Fact]
	public void Leaderboard_RanksTheAccountsByTrophies_AndTheTournamentShowsTheReachedRank()
	{
		remote.Send(GameClientOps.HackSetTrophies, 700);
		Assert.Equal(700, remote.Expect<int>(GameServerOps.TrophiesModified));
		GameOperations.HackSetTrophies(500);
		LeaderboardDataModel board = null;
		Action<LeaderboardDataModel> received = data => board = data;
		GameOperations.OnLeaderboardDataReceived += received;
		try
		{
			LeaderboardsMenu.Show();
			StartTests.RunUntil(() => board != null, "the leaderboard");
		}
		finally
		{
			GameOperations.OnLeaderboardDataReceived -= received;
		}
		List<LeaderboardAccountDataModel> ranked = board.LeaderboardAccounts;
		int mine = ranked.FindIndex(a => a.AccountID == Account.AccountID), theirs = ranked.FindIndex(a => a.AccountID == remote.AccountId);
		Assert.True(theirs < mine);
		Assert.Equal(500, ranked[mine].Trophies);
		Assert.Equal(ranked[theirs].DenseRank + 1, ranked[mine].DenseRank);

		// The tournament tab: six trophy ranks; at 500 trophies the third (400-749) is reached and
		// its reward can be claimed, the fourth not.
		LeaderboardsMenu menu = UnityEngine.Object.FindObjectsOfType<LeaderboardsMenu>().Single();
		StartTests.Press(menu, "showTournament");
		LeaderboardsMenu_TrophyReward[] ranks = UnityEngine.Object.FindObjectsOfType<LeaderboardsMenu_TrophyReward>().OrderBy(r => r.gameObject.GetId()).ToArray();
		Assert.Equal(6, ranks.Length);
		Assert.True(ranks[2].ClaimReward.activeSelf);
		Assert.False(ranks[3].ClaimReward.activeSelf);
		// Its info from the server: the account's trophy rank by name and its season rank.
		StartTests.RunUntil(() => menu.Title.text.StartsWith("Tournament: Knight, season rank "), "the tournament info");
	}

	/// <summary>
	/// Runs until the game's battle against the remote player has begun its first round, the remote
	/// player having loaded it too.
	/// </summary>
	BattleManager Begin(BattleTypes type)
	{
		BattleDataModel data = remote.Expect<BattleDataModel>(GameServerOps.StartBattle);
		Assert.Equal(type, data.BattleType);
		Assert.Contains(data.Player1.ID, new[] { Account.AccountID, remote.AccountId });
		Assert.Contains(data.Player2.ID, new[] { Account.AccountID, remote.AccountId });
		StartTests.RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.CachedBattleData != null, "the battle manager");
		BattleManager bm = BattleManager.Instance;
		bool begun = false;
		bm.OnRoundStartOut += team => begun = true;
		remote.Send(GameClientOps.ClientAssetLoadAction, 0);
		Assert.Equal(data.BattleGuid, remote.Expect<Guid>(GameServerOps.ClientAssetLoadCompleted));
		StartTests.RunUntil(() => BattleManager.Instance.AllClientsReady && begun, "the battle's first round");
		Assert.Equal(data.BattleGuid, BattleManager.Instance.CachedBattleData.BattleGuid);
		return BattleManager.Instance;
	}
}
