using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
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

	public AllianceEventTests(StartTests.GameServerProcess server)
	{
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
		AllianceData alliance = Account.Alliance;
		ShopTests.ReloadAccount();

		Assert.Equal(AllianceRanks.Leader, alliance.Members[Account.AccountID].Rank);
		Assert.Equal(alliance.AllianceGuid, Account.account.AllianceGuid);
		Assert.Contains(found, row => row.Name == name && row.MemberCount == 1);
		Assert.Equal(gems - AllianceData.CreationCost, Account.Gems);
		Assert.Equal(gold - 100, Account.Gold);
	}

	[Fact]
	public void WorldEvent_WaveBeginsWhileTheEventRuns_AndTokensBuyACrate()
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
		}
		Assert.True(Account.PurchaseTokenStandardCrate());
		ShopTests.ReloadAccount();

		Assert.Equal(5, Account.Tokens);
		Assert.Equal(1, GameMetadata.Items[Account.Items.Keys.Single()].Quality);
	}

	public void Dispose()
	{
		start.Dispose();
	}
}
