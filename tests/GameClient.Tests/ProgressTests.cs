using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using Xunit;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

/// <summary>
/// The account's progress, on a new device's guest account (as ShopTests): the castle, the
/// daily reward, treasure chests and gear crates, through the game's Account and GameOperations
/// methods that the screens and the console call, and the GameServer's answers; the account data
/// the server sends again is what a restart loads.
/// </summary>
[Collection("Engine")]
public class ProgressTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	readonly StartTests start;

	public ProgressTests(StartTests.GameServerProcess server)
	{
		start = new StartTests(server);
	}

	[Fact]
	public void CastleUpgrade_AndFinishNow_HoldOnTheServer()
	{
		start.StartToTheLoginScreen();
		// The upgrade from level 1 costs a full treasury (1000 gold) and an hour, bought off for 60 gems.
		GameOperations.HackAddGold(DataUtils.GetCastleGoldCap(1) - Account.Gold);
		StartTests.RunUntil(() => Account.Gold == DataUtils.GetCastleGoldCap(1), "the gold");
		int gems = Account.Gems;

		Assert.True(Account.PurchaseCastleUpgrade());
		Assert.True(Account.FinishCastleUpgrade());
		ShopTests.ReloadAccount();

		Assert.Equal(2, Account.CastleLevel);
		Assert.False(Account.account.CastleUpgrading);
		Assert.Equal(0, Account.Gold);
		Assert.Equal(gems - 60, Account.Gems);
		// The cleric unlocks at castle level 2.
		Assert.True(Account.HasCharacter(3));
	}

	[Fact]
	public void BattlesWon_RaiseAchievementAndDailyQuest_WhoseClaimsPay()
	{
		start.StartToTheLoginScreen();
		StartTests.RunUntil(() => Account.DailyQuests.Count == 1, "the daily quests");
		// The first quest of the data: win three battles, for 100 gold.
		Assert.Equal(1, Account.DailyQuests[0].ID);

		for (int won = 1; won <= 3; won++)
		{
			Guid previous = BattleManager.HasInstance ? BattleManager.Instance.CachedBattleData.BattleGuid : Guid.Empty;
			GameOperations.HackStartMission(1, 1, new List<int> { 1, 2 });
			StartTests.RunUntil(() => BattleManager.HasInstance && BattleManager.Instance.CachedBattleData != null && BattleManager.Instance.CachedBattleData.BattleGuid != previous, "the battle");
			GameOperations.RequestSendBattleResults(new BattleResultsModel { BattleGuid = BattleManager.Instance.CachedBattleData.BattleGuid, Victory = true, Rounds = 1 });
			StartTests.RunUntil(() => Account.GetAchievementData(16).Progress == won, "the achievement's progress");
		}
		StartTests.RunUntil(() => Account.DailyQuests[0].Progress == 3, "the quest's progress");
		// The battles' own rewards are the account's on the server, so the claims are counted from there.
		ShopTests.ReloadAccount();
		int gems = Account.Gems, gold = Account.Gold;
		Assert.True(Account.RequestAchievementReward(16));
		Assert.True(Account.RequestDailyQuestReward(1));
		StartTests.RunUntil(() => Account.Gold > gold, "the quest's reward");
		ShopTests.ReloadAccount();

		// Won battles: rank 1 of "win battles" pays 5 gems; the quest 100 gold (up to the cap).
		Assert.Equal(1, Account.GetAchievementData(16).Rewarded);
		Assert.Equal(gems + 5, Account.Gems);
		Assert.Equal(Math.Min(gold + 100, DataUtils.GetCastleGoldCap(Account.CastleLevel)), Account.Gold);
		Assert.Equal(0, Account.DailyQuests[0].Progress);
		Assert.False(Account.DailyQuests[0].IsActive);
	}

	[Fact]
	public void DailyReward_IsCollectedOnTheFirstDay_AndOnlyOnce()
	{
		start.StartToTheLoginScreen();
		int boosts = Account.BattleBoosts.ContainsKey(1) ? Account.BattleBoosts[1] : 0;

		GameOperations.RequestDailyReward();
		StartTests.RunUntil(() => Account.account.LastDailyReward.Date == ServerTime.Now.Date, "the daily reward");
		// A second request the same day is refused by the server too.
		Account.account.LastDailyReward = ServerTime.Now.AddDays(-1);
		GameOperations.RequestDailyReward();
		ShopTests.ReloadAccount();

		Assert.Equal(boosts + 1, Account.BattleBoosts[1]);
	}

	[Fact]
	public void TreasureChest_FromTheConsole_OpensAndItsGoldIsTheAccounts()
	{
		start.StartToTheLoginScreen();
		int gold = Account.Gold;

		global::Console.SubmitCommand("sendchest large 3");
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<iChest>().Length > 0, "the chest");
		iChest chest = UnityEngine.Object.FindObjectsOfType<iChest>()[0];
		StartTests.RunUntil(() => chest._TapToOpen.activeSelf, "the chest to drop");
		StartTests.Press(chest, "chest");
		StartTests.RunUntil(() => Account.Gold > gold, "the chest's gold");
		int shown = Account.Gold;
		ShopTests.ReloadAccount();

		// A large chest gives 40 gold per level.
		Assert.Equal(gold + 120, shown);
		Assert.Equal(shown, Account.Gold);
	}

	[Fact]
	public void GearCrate_IsPaidAndItsItemIsTheAccounts()
	{
		start.StartToTheLoginScreen();
		int gems = Account.Gems;

		Assert.True(Account.PurchaseWorkshopPremiumCrate());
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<SingleCrateModal>().Length > 0, "the crate");
		List<int> items = Account.Items.Keys.ToList();
		ShopTests.ReloadAccount();

		Assert.Equal(gems - 200, Account.Gems);
		Assert.Single(items);
		Assert.True(GameMetadata.Items[items[0]].Quality >= 2);
		Assert.True(Account.OwnsItem(items[0]));
	}

	public void Dispose()
	{
		start.Dispose();
	}
}

/// <summary>
/// The starting characters, on a GameServer with the shipped data, whose new accounts have not
/// picked yet.
/// </summary>
[Collection("Engine")]
public class StartingCharacterTests : IClassFixture<StartingCharacterTests.ShippedDataServer>, IDisposable
{
	readonly StartTests start;

	public StartingCharacterTests(ShippedDataServer server)
	{
		start = new StartTests(server);
	}

	[Fact]
	public void ThreePicks_OnTheSelectionMenu_AreTheAccountsCharacters()
	{
		start.StartToTheLoginScreen();
		Assert.Empty(Account.Characters);

		// As the console's characterselect opens it: each round shows a pair (44 or 29, 48 or 27,
		// 50 or 60); a touch on the left model opens the confirmation, whose choose picks it.
		SelectStartingCharactersMenu.Show();
		foreach (int[] pair in new[] { new[] { 44, 29 }, new[] { 48, 27 }, new[] { 50, 60 } })
		{
			StartTests.RunUntil(() => SelectStartingCharactersMenu.ActiveInstance != null && SelectStartingCharacter_TapController.TapsEnabled
				&& SelectStartingCharactersMenu.ActiveInstance.Character2.cachedCharacter?.CharacterID == pair[1], "the pair of " + pair[0]);
			SelectStartingCharacter_TapController left = SelectStartingCharactersMenu.ActiveInstance.Character1;
			left.OnTap(new TapGesture { Selection = left.ModelContainer.gameObject, State = GestureRecognitionState.Ended });
			StartTests.RunUntil(() => ModalConfirmStartingCharacter.ActiveInstance != null, "the confirmation");
			var opened = System.Diagnostics.Stopwatch.StartNew();
			StartTests.RunUntil(() => opened.Elapsed.TotalSeconds > 0.5, "the confirmation's opening");
			StartTests.Press(ModalConfirmStartingCharacter.ActiveInstance, "choose");
		}
		StartTests.RunUntil(() => Account.Characters.Count == 3, "the picks");
		ShopTests.ReloadAccount();

		Assert.Equal(new[] { 44, 48, 50 }, Account.Characters.Keys.OrderBy(id => id));
		Assert.All(Account.Characters.Values, c => Assert.Equal(5, c.Level));
		Assert.Equal(DataUtils.MaxValue, Account.Characters[44].CompletionTime);
	}

	public void Dispose()
	{
		start.Dispose();
	}

	/// <summary>
	/// The shipped data (--data), whose new accounts have no characters.
	/// </summary>
	public sealed class ShippedDataServer : StartTests.GameServerProcess
	{
		public ShippedDataServer() : base("--data", ShippedData())
		{
		}
	}
}

/// <summary>
/// A gift chest, on a GameServer with an admin account: the admin's chest for its own account
/// is listed among the pending gifts, and redeeming it opens GiftChestModal and credits it.
/// </summary>
[Collection("Engine")]
public class GiftChestTests : IClassFixture<GiftChestTests.AdminServer>, IDisposable
{
	const string Admin = "admin@example.test", Password = "open-sesame";
	readonly StartTests start;

	public GiftChestTests(AdminServer server)
	{
		start = new StartTests(server);
	}

	[Fact]
	public void AnAdminChest_IsRedeemedFromThePendingGifts()
	{
		StartTests.SignIn(start.StartToTheLoginScreen(), Admin, Password);
		StartTests.RunUntil(() => MainMenu.ActiveInstance != null, "the main menu");
		int gold = Account.Gold;

		GameOperations.RequestSendAdminChest(new AdminChestData { TargetAccountId = Account.AccountID, ChestData = new TreasureChest(1, ChestTypes.Gift) { Gold = 50 } });
		GameOperations.RequestPendingGiftChests();
		StartTests.RunUntil(() => Account.GiftChests.Count == 1, "the pending gift");
		Account.RedeemGiftChest(Account.GiftChests.Keys.First());
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<GiftChestModal>().Length > 0, "the gift chest");
		ShopTests.ReloadAccount();

		Assert.Equal(gold + 50, Account.Gold);
	}

	public void Dispose()
	{
		start.Dispose();
	}

	public sealed class AdminServer : StartTests.GameServerProcess
	{
		public AdminServer() : base("--account", Admin + ":" + Password + ":Admin:Admin")
		{
		}
	}
}
