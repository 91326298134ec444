using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using Xunit;

/// <summary>
/// Alliances and the world event, on a new device's guest account (each test its own, as
/// StartTests starts it): the game's Account and GameOperations calls that the screens make, and
/// the GameServer's answers.
/// </summary>
[Collection("Engine")]
public class AllianceEventTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	readonly StartTests start;
	readonly StartTests.GameServerProcess server;

	public AllianceEventTests(StartTests.GameServerProcess server)
	{
		this.server = server;
		start = new StartTests(server);
	}

	[Fact]
	public void Alliance_CreatedForGems_TakesADeposit_AndAnAnnouncement_AndIsFoundByName()
	{
		start.StartToTheLoginScreen();
		GameOperations.HackAddGems(1000);
		ShopTests.ReloadAccount();
		int gems = Account.Gems, gold = Account.Gold;
		string name = "Knights" + Account.AccountID;

		GameOperations.RequestCreateAlliance(new NewAllianceModel { Name = name, Flag = new AllianceFlagData() });
		StartTests.RunUntil(() => Account.Alliance != null, "the new alliance");
		GameOperations.RequestAllianceGoldDeposit(100);
		GameOperations.EditAllianceAnnouncement("Muster", "At dawn.");
		StartTests.RunUntil(() => Account.Alliance.StoredGold == 100 && Account.Alliance.AnnouncementTitle == "Muster", "the deposit and the announcement");
		List<AllianceListData> found = null;
		Action<List<AllianceListData>> listed = list => found = list;
		GameOperations.OnAllianceListReceived += listed;
		try
		{
			GameOperations.RequestAllianceList(name.Substring(1, 5).ToUpperInvariant());
			StartTests.RunUntil(() => found != null, "the alliance list");
		}
		finally
		{
			GameOperations.OnAllianceListReceived -= listed;
		}
		// A second player's application, accepted; the leader promotes it to officer, and the
		// officer's row shows its name with the rank's mark and offers the leader its menu.
		using var other = new SocialTests.OtherDevice(server.TcpPort);
		other.Send(GameClientOps.AllianceApplicationSubmitted, new AllianceMembershipRequestModel { AllianceId = Account.Alliance.AllianceId });
		StartTests.RunUntil(() => Account.Alliance.PendingMembers.ContainsKey(other.AccountId), "the application");
		GameOperations.RequestAcceptAllianceMembershipRequest(other.AccountId);
		GameOperations.RequestPromoteAllianceMember(other.AccountId);
		StartTests.RunUntil(() => Account.Alliance.Members.TryGetValue(other.AccountId, out AllianceMemberData m) && m.Rank == AllianceRanks.Officer, "the promotion");
		AllianceMenu.Show();
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<iAllianceMember>().Length == 2, "the member rows");
		iAllianceMember row = UnityEngine.Object.FindObjectsOfType<iAllianceMember>().Single(r => r.Name.text.EndsWith(other.DisplayName));
		row.OnPress(true);
		row.OnPress(false);
		Assert.Equal("₄ " + other.DisplayName, row.Name.text);
		Assert.Equal(new[] { "Promote", "Demote", "Kick" }, iContextMenu.ButtonData.Select(b => b.Title));
		AllianceData alliance = Account.Alliance;
		ShopTests.ReloadAccount();

		Assert.Equal(AllianceRanks.Leader, alliance.Members[Account.AccountID].Rank);
		Assert.Equal(alliance.AllianceGuid, Account.account.AllianceGuid);
		Assert.Contains(found, row => row.Name == name && row.MemberCount == 1);
		Assert.Equal(gems - AllianceData.CreationCost, Account.Gems);
		Assert.Equal(gold - 100, Account.Gold);

		// The vault's gems buy its boost (the only one, so the one selected), as the vault's button does.
		int cost = GameMetadata.AllianceBoosts[1].Cost;
		GameOperations.RequestAllianceData();
		StartTests.RunUntil(() => Account.Alliance != null, "the alliance's data");
		AllianceMenu.Show();
		StartTests.RunUntil(() => AllianceMenu.ActiveInstance != null, "the alliance menu");
		Assert.Equal("100", AllianceMenu.ActiveInstance.AllianceGoldStorage.DynamicText);
		GameOperations.RequestAllianceGemDeposit(cost);
		StartTests.RunUntil(() => Account.Alliance.StoredGems == cost, "the gem deposit");
		StartTests.Press(AllianceMenu.ActiveInstance, "vault");
		StartTests.Press(AllianceMenu.ActiveInstance, "purchaseallianceboost");
		StartTests.RunUntil(() => Account.HasActiveAllianceBoost(1), "the boost");
		Assert.Equal(0, Account.Alliance.StoredGems);
	}

	[Fact]
	public void WorldEvent_WaveBattleWonPaysTokens_TheCooldownIsBoughtOff_AndTokensBuyACrate()
	{
		start.StartToTheLoginScreen();
		GameOperations.HackAddTokens(30);
		ShopTests.ReloadAccount();

		// The event calendar runs each event for three days of four; on the fourth the wave state
		// is Finished and no wave begins.
		if (!WorldEvent.CurrentWorldEventActive)
		{
			Assert.Equal(WorldEventWaveStates.Finished, Account.account.WorldEventWaveState);
			Assert.False(Account.StartWorldEventWave());
		}
		else
		{
			Assert.Equal(WorldEventWaveStates.Available, Account.account.WorldEventWaveState);
			Assert.True(Account.StartWorldEventWave());
			StartTests.RunUntil(() => Account.account.WorldEventWaveState == WorldEventWaveStates.Ready, "the running wave");

			// The level-25 veteran and two recruits against the event's team at their mean level (9);
			// the game's AI plays both sides.
			Assert.True(Account.StartWorldEventBattle(-1, new[] { 5, 1, 2 }.Select(id => Account.Characters[id]).ToList()));
			BattleDataModel data = PlayToResults();
			Assert.Equal(BattleTypes.WorldEvent, data.BattleType);
			StartTests.RunUntil(() => Account.account.WorldEventWaveState == WorldEventWaveStates.Cooldown, "the wave's end");
			Assert.True(BattleSystem.GetBattleResults(data.BattleGuid).Victory);
			Assert.Equal(40, Account.Tokens);
			Assert.Equal(2, Account.account.WorldEventWaveBonus);

			int gems = Account.Gems, cost = Account.account.ContinueWorldEventWaveCost;
			Assert.True(Account.ContinueWorldEventWave());
			StartTests.RunUntil(() => Account.account.WorldEventWaveState == WorldEventWaveStates.Ready, "the next wave");
			Assert.Equal(gems - cost, Account.Gems);
			Assert.Equal(2, Account.account.WorldEventWaveBonus);
		}
		// The event shop's crate, bought as its button and the confirmation's purchase button do.
		int tokens = Account.Tokens;
		WorldEventShop.Show();
		StartTests.RunUntil(() => WorldEventShop.ActiveInstance != null, "the event shop");
		StartTests.Press(WorldEventShop.ActiveInstance, "normalCrate");
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ShopItemConfirmation>().Length > 0, "the crate's confirmation");
		StartTests.Press(UnityEngine.Object.FindObjectsOfType<ShopItemConfirmation>()[0], "purchase");
		StartTests.RunUntil(() => Account.Tokens < tokens, "the crate");
		ShopTests.ReloadAccount();

		Assert.Equal(tokens - 25, Account.Tokens);
		Assert.Equal(1, GameMetadata.Items[Account.Items.Keys.Single()].Quality);
	}

	[Fact]
	public void Raid_BegunForVaultGold_ItsEncounterBattleWon_CompletesTheRaid()
	{
		start.StartToTheLoginScreen();
		GameOperations.HackAddGems(1000);
		ShopTests.ReloadAccount();
		GameOperations.RequestCreateAlliance(new NewAllianceModel { Name = "Raiders" + Account.AccountID, Flag = new AllianceFlagData() });
		StartTests.RunUntil(() => Account.Alliance != null, "the new alliance");
		GameOperations.RequestAllianceGoldDeposit(GameMetadata.AllianceRaids[1].Cost);

		GameOperations.RequestBeginAllianceRaid(1);
		StartTests.RunUntil(() => Account.Alliance.ActiveRaid != null, "the raid");
		GameOperations.RequestBeginNextAllianceRaidEncounter();
		StartTests.RunUntil(() => Account.Alliance.ActiveRaid.ActiveEncounter != null, "the encounter");
		GameOperations.RequestStartAllianceRaidEncounterBattle(new List<int> { 5 });
		BattleDataModel data = PlayToResults();

		Assert.Equal(BattleTypes.Raid, data.BattleType);
		Assert.Equal(new[] { 3, 4 }, data.GetOpponentAccount().Team.Characters.Select(c => c.CharacterID));
		StartTests.RunUntil(() => Account.Alliance.ActiveRaid == null, "the raid's end");
		Assert.True(BattleSystem.GetBattleResults(data.BattleGuid).Victory);
		Assert.Equal(0, Account.Alliance.StoredGold);
		Assert.Equal(3, Account.Alliance.RaidLog.Count);

		// The results screen waits for a touch, then its tally ends in a Continue that leaves it.
		StartTests.RunUntil(() => BattleResults_BossEncounter.ActiveInstance != null && BattleResults_BossEncounter.ActiveInstance.TapToContinue.activeSelf, "the raid's results");
		UnityEngine.Input.SetKeysDown(UnityEngine.KeyCode.Return);
		StartTests.RunUntil(() => BattleResults_BossEncounter.ActiveInstance.ContinueButton.activeSelf, "the results' Continue");
		UnityEngine.Input.SetKeysDown();
		BattleResults_BossEncounter.ActiveInstance.OnContinueTapped();
		StartTests.RunUntil(() => BattleResults_BossEncounter.ActiveInstance == null && !BattleManager.HasInstance, "the results' close");
		Assert.NotNull(AllianceMenu.ActiveInstance);
	}

	/// <summary>
	/// The battle the server started, played by the game's AI on both sides (frames of 50 ms of
	/// game time, as CampaignTests plays) until the server's results are in.
	/// </summary>
	static BattleDataModel PlayToResults()
	{
		StartTests.RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.InProgress, "the battle");
		BattleDataModel data = BattleManager.Instance.CachedBattleData;
		BattleManager.SetBotModeForAccount(Account.AccountID, true);
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (BattleSystem.GetBattleResults(data.BattleGuid) == null || BattleSystem.GetBattleResults(data.BattleGuid).Players.Count == 0)
		{
			Assert.True(clock.Elapsed.TotalSeconds < 60, "No results of the battle after 60 s");
			UnityEngine.Engine.RunFrame(0.05f);
			System.Threading.Thread.Sleep(1);
		}
		return data;
	}

	public void Dispose()
	{
		if (BattleManager.HasInstance)
			BattleManager.Instance.OnClose();
		start.Dispose();
	}
}
