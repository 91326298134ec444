using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// A campaign mission on a new device's guest account (as StartTests starts it): Account.StartMission
/// asks the GameServer for the battle, the game's BattleManager plays it, and the results the server
/// computes are applied to the account it sends again.
/// </summary>
[Collection("Engine")]
public class CampaignTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	readonly StartTests start;

	public CampaignTests(StartTests.GameServerProcess server)
	{
		start = new StartTests(server);
	}

	[Fact]
	public void AMissionBattle_FromStartMissionBattle_EndsInResults_ThatTheServerAppliesToTheAccount()
	{
		start.StartToTheLoginScreen();
		int gold = Account.Gold, orbs = Account.Orbs;

		// The level-25 veteran against the mission's level-1 brute; the game's AI plays both sides.
		Assert.True(Account.StartMission(1, 1, -1, new List<CharacterData> { Account.Characters[5] }));
		RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.InProgress, "the battle");
		BattleDataModel data = BattleManager.Instance.CachedBattleData;
		Assert.Equal(BattleTypes.Campaign, data.BattleType);
		Assert.Equal(Account.AccountID, data.ActiveTeamId);
		Assert.Equal(new[] { 5 }, data.GetPlayerAccount().Team.Characters.Select(c => c.CharacterID));
		Assert.True(data.GetOpponentAccount().IsBot);
		Assert.Equal(new[] { 4 }, data.GetOpponentAccount().Team.Characters.Select(c => c.CharacterID));
		BattleManager.SetBotModeForAccount(Account.AccountID, true);

		RunUntil(() => BattleSystem.GetBattleResults(data.BattleGuid) != null && BattleSystem.GetBattleResults(data.BattleGuid).RewardChest != null, "the server's results");
		BattleResultsModel results = BattleSystem.GetBattleResults(data.BattleGuid);
		ReloadAccount();

		// Mission level 1: a chest of 5 orbs and 10 gold; no one lost, so three stars.
		Assert.True(results.Victory);
		Assert.Empty(results.PlayerLosses);
		Assert.Equal(gold + 10, Account.Gold);
		Assert.Equal(orbs + 5, Account.Orbs);
		Assert.Equal(1, Account.account.CompletedMissions[1].CurrentDifficulty);
		Assert.Equal(3, Account.account.CompletedMissions[1].GetStarsForDifficulty(1));
		Assert.True(Account.account.CompletedMissions.ContainsKey(2));
	}

	/// <summary>
	/// Frames of 50 ms of game time, as fast as the server answers.
	/// </summary>
	internal static void RunUntil(Func<bool> done, string what)
	{
		var clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 60, "No " + what + " after 60 s");
			Engine.RunFrame(0.05f);
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// The account data again from the server, as the next start loads it.
	/// </summary>
	static void ReloadAccount()
	{
		AccountData before = Account.account;
		GameOperations.RequestAccountDataLoad();
		RunUntil(() => !ReferenceEquals(Account.account, before), "the account data again");
	}

	public void Dispose()
	{
		if (BattleManager.HasInstance)
			BattleManager.Instance.OnClose();
		start.Dispose();
	}
}
