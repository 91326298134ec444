/*
 * Plays three battles outside the campaign in the running game, on a new guest account: two
 * sandbox battles built in SandboxMenu and one Elite Tournament battle reached through the draft.
 * Each test builds its battle and waits with CampaignTests.RunUntil until BattleManager has one in
 * progress. It then sets bot mode for the account so the player's side plays itself, and waits
 * until BattleSystem holds the server's results. Dispose closes a battle that is still open before
 * StartTests is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles set up outside the campaign, on a new device's guest account: a sandbox battle set up
/// in SandboxMenu, and the Elite Tournament's draft through Account.
/// </summary>
[Collection("Engine")]
public class SandboxAndDraftTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	readonly StartTests start;

	public SandboxAndDraftTests(StartTests.GameServerProcess server)
	{
		start = new StartTests(server);
	}

	[Fact]
	public void ASandboxBattle_PlaysByTheTypedAPRules_ToItsResults()
	{
		start.StartToTheLoginScreen();
		SandboxMenu.Show();
		CampaignTests.RunUntil(() => SandboxMenu.ActiveModal != null, "the sandbox menu");
		SandboxMenu menu = SandboxMenu.ActiveModal;
		menu.AddCharacterToPlayerTeam(5, 1, 25, new List<int> { 1, 1, 1 });
		menu.AddCharacterToEnemyTeam(4);
		// The rules typed into the settings panel's inputs, each submitted as the Return key does.
		foreach (var typed in new[] { ("StartingAPInput", "3"), ("APPerRoundInput", "2"), ("APLimitInput", "4") })
		{
			// Transform.Find returns null for a name the panel lacks, so a renamed input fails
			// here with a NullReferenceException rather than leaving the default rules in place.
			UIInput input = menu.SettingsPanel.transform.Find(typed.Item1).GetComponent<UIInput>();
			input.text = typed.Item2;
			input.Submit();
		}

		StartTests.Press(menu, "startBattle");
		// Round 1 is awaited so that TotalAP is read before a later round adds its own AP.
		CampaignTests.RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.InProgress && BattleManager.Instance.RoundNumber == 1, "the battle's first round");
		BattleDataModel data = BattleManager.Instance.CachedBattleData;
		Assert.Equal(BattleTypes.Sandbox, data.BattleType);
		// 3 to start and 2 for the first round, held to the limit of 4 (the default rules give 1).
		Assert.Equal(4, BattleManager.Instance.TotalAP);

		// With bot mode on, the player's side needs no taps, so the battle runs to its end
		// unattended.
		BattleManager.SetBotModeForAccount(Account.AccountID, true);
		// GetBattleResults stays null until the server's results for this battle's guid have come
		// in.
		CampaignTests.RunUntil(() => BattleSystem.GetBattleResults(data.BattleGuid) != null, "the server's results");
		Assert.True(BattleSystem.GetBattleResults(data.BattleGuid).Victory);
	}

	[Fact]
	public void ASandboxBattle_LedByThePriestWithItems_AtTheDefaultAPRules_StartsItsRoundsAndReachesItsResults()
	{
		start.StartToTheLoginScreen();
		SandboxMenu.Show();
		CampaignTests.RunUntil(() => SandboxMenu.ActiveModal != null, "the sandbox menu");
		SandboxMenu menu = SandboxMenu.ActiveModal;
		// The Priest's own abilities cost 2 AP, round 1 gives 1: only its items' abilities, which have
		// no button, can be cast when the first mission's tutorial picks one at the round's start.
		foreach (int id in new[] { 60, 7, 2 })
			menu.AddCharacterToPlayerTeam(id);
		foreach (int id in new[] { 44, 27, 48 })
			menu.AddCharacterToEnemyTeam(id);

		StartTests.Press(menu, "startBattle");
		CampaignTests.RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.InProgress && BattleManager.Instance.RoundNumber == 1, "the battle's first round");
		BattleDataModel data = BattleManager.Instance.CachedBattleData;
		// The default rules' AP at round 1, below the Priest's 2-AP abilities.
		Assert.Equal(1, BattleManager.Instance.TotalAP);
		BattleManager.SetBotModeForAccount(Account.AccountID, true);
		CampaignTests.RunUntil(() => BattleSystem.GetBattleResults(data.BattleGuid) != null, "the server's results");
	}

	[Fact]
	public void TheDraft_TakesItsFee_SixPicksAndItems_ABattle_AndPaysOnResigning()
	{
		start.StartToTheLoginScreen();
		// Items are counted by quantity over all stacks, so crates that stack onto an existing
		// entry still count.
		int gems = Account.Gems, items = Account.account.Items.Values.Sum(i => i.Quantity);

		Assert.True(Account.EnterEliteTournament());
		// Each pass waits for fresh options and takes the first offered, until DraftCharacterLimit
		// characters are equipped.
		while (Account.EquippedDraftCharacters.Count < EliteTournament.DraftCharacterLimit)
		{
			CampaignTests.RunUntil(() => Account.CharacterDraftOptions.Count > 0, "the draft's options");
			Account.SubmitDraftCharacterSelection(Account.CharacterDraftOptions[0]);
		}
		// The first drafted character gets the one drafted item, which the battle data must show
		// later.
		int first = Account.EquippedDraftCharacters.Keys.First();
		CampaignTests.RunUntil(() => Account.DraftedItems.Count > 0, "the drafted items");
		Account.SubmitDraftItemSelection(first, Account.DraftedItems[0]);
		Account.SubmitDraftCompleted();
		// Only the first three drafted characters go into the match; -1 is passed as it stands.
		Account.QueueForDraftMatch(Account.EquippedDraftCharacters.Keys.Take(3).ToList(), -1);

		CampaignTests.RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.InProgress, "the tournament battle");
		BattleDataModel data = BattleManager.Instance.CachedBattleData;
		Assert.Equal(BattleTypes.EliteTournament, data.BattleType);
		// Every character fights at the tournament's default level, whatever the account's own
		// levels are.
		Assert.All(data.GetPlayerAccount().Team.Characters, c => Assert.Equal(EliteTournament.DefaultCharacterLevel, c.Level));
		Assert.Single(data.GetPlayerAccount().Team.Characters.First(c => c.CharacterID == first).EquippedItems);
		BattleManager.SetBotModeForAccount(Account.AccountID, true);
		CampaignTests.RunUntil(() => BattleSystem.GetBattleResults(data.BattleGuid) != null, "the server's results");
		// The result is read before OnClose closes the battle, because the reward rank depends on
		// it.
		bool won = BattleSystem.GetBattleResults(data.BattleGuid).Victory;
		BattleManager.Instance.OnClose();

		GameOperations.RequestEliteTournamentReward();
		// Rank 1 on a victory, 0 on a loss; for example, a win is paid the crates of rank 1.
		int crates = EliteTournament.GetDraftRankRewards(won ? 1 : 0).StandardCrates;
		CampaignTests.RunUntil(() => Account.account.Items.Values.Sum(i => i.Quantity) == items + crates, "the reward's crates");
		ShopTests.ReloadAccount();
		// The entry fee is the only change in gems that the test allows.
		Assert.Equal(gems - EliteTournament.EntryFee, Account.Gems);
		Assert.Equal(items + crates, Account.account.Items.Values.Sum(i => i.Quantity));
		Assert.False(Account.DraftStarted);
	}

	public void Dispose()
	{
		// A test that fails mid-battle leaves BattleManager open; it is closed here.
		if (BattleManager.HasInstance)
			BattleManager.Instance.OnClose();
		start.Dispose();
	}
}
