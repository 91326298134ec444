using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// A sandbox battle as SandboxMenu asks for one: both teams and the AP rules come from the request,
/// the GameServer issues the battle and the game's BattleManager plays it by those rules.
/// </summary>
[Collection("Engine")]
public class SandboxTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	readonly StartTests start;

	public SandboxTests(StartTests.GameServerProcess server)
	{
		start = new StartTests(server);
	}

	[Fact]
	public void ASandboxBattle_PlaysByTheRequestsAPRules_ToItsResults()
	{
		start.StartToTheLoginScreen();
		var request = new SandboxBattleRequestModel { StartingAP = 3, APPerRound = 2, APLimit = 4, Difficulty = 1, MissionID = -1, PrefabName = "e1_1" };
		request.Player1 = new BattleAccountModel { ID = Account.AccountID, Name = "Me", Team = new BattleTeamModel { Owner = Account.AccountID } };
		request.Player1.Team.Characters.Add(BattleSystem.BuildBattleCharacter(GameMetadata.Characters[5], 25, 1, 1, new List<int>()));
		request.Player2 = new BattleAccountModel { ID = -1, IsBot = true, Name = "Them", Team = new BattleTeamModel { Owner = -1 } };
		request.Player2.Team.Characters.Add(BattleSystem.BuildBattleCharacter(GameMetadata.Characters[4], 1, 1, 1, new List<int>()));

		GameOperations.RequestSandboxBattle(request);
		RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.InProgress && BattleManager.Instance.RoundNumber == 1, "the battle's first round");
		BattleDataModel data = BattleManager.Instance.CachedBattleData;
		Assert.Equal(BattleTypes.Sandbox, data.BattleType);
		// 3 to start and 2 for the first round, held to the limit of 4 (the default rules give 1).
		Assert.Equal(4, BattleManager.Instance.TotalAP);

		BattleManager.SetBotModeForAccount(Account.AccountID, true);
		RunUntil(() => BattleSystem.GetBattleResults(data.BattleGuid) != null, "the server's results");
		Assert.True(BattleSystem.GetBattleResults(data.BattleGuid).Victory);
	}

	static void RunUntil(Func<bool> done, string what)
	{
		var clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 60, "No " + what + " after 60 s");
			Engine.RunFrame(0.05f);
			Thread.Sleep(1);
		}
	}

	public void Dispose()
	{
		if (BattleManager.HasInstance)
			BattleManager.Instance.OnClose();
		start.Dispose();
	}
}
