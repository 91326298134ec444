using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using Xunit;

/// <summary>
/// The shop, the barracks and the workshop, on a new device's guest account (each test its own,
/// as StartTests starts it): the game's Account methods that the screens call, the GameServer's
/// answers, and the account data the server sends again as a restart loads it.
/// </summary>
[Collection("Engine")]
public class ShopTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	readonly StartTests start;

	public ShopTests(StartTests.GameServerProcess server)
	{
		start = new StartTests(server);
	}

	[Fact]
	public void GemBoostAndGoldPack_AreChargedOnTheServer_AndARealMoneyProductStaysUnpaid()
	{
		start.StartToTheLoginScreen();
		// The treasure shop's quarter pack, bought through its button and confirmation; the shop
		// it rebuilds keeps its full pack.
		ShopMenu_Treasure.Show();
		StartTests.RunUntil(() => ShopMenu_Treasure.ActiveInstance != null && ShopMenu_Treasure.ActiveInstance.Grid.objects.Length > 0, "the treasure shop");
		int before = Account.Gold;
		StartTests.Press(ShopMenu_Treasure.ActiveInstance, "sackOfGold");
		StartTests.RunUntil(() => ShopItemConfirmation.ActiveInstance != null, "the gold pack's confirmation");
		StartTests.Press(ShopItemConfirmation.ActiveInstance, "purchase");
		StartTests.RunUntil(() => Account.Gold == before + 250 && ShopItemConfirmation.ActiveInstance == null, "the gold pack");
		Assert.True(ShopMenu_Treasure.ActiveInstance.GoldPack2 != null);
		Assert.Contains(ShopMenu_Treasure.ActiveInstance.GoldPack2.transform, ShopMenu_Treasure.ActiveInstance.Grid.objects);

		int gems = Account.Gems, gold = Account.Gold;

		// Five whetstones for the price of four (4 x 5 gems); a quarter of the 1000 gold cap for 3 gems.
		Assert.True(Account.PurchaseBattleBoost(2, 5));
		Assert.True(Account.PurchaseGold(0.25f));
		int failedProduct = 0;
		InAppBilling.PurchaseProduct(1, order => Assert.Fail("billing paid"), id => failedProduct = id);
		ReloadAccount();

		Assert.Equal(1, failedProduct);
		Assert.Equal(gems - 20 - 3, Account.Gems);
		Assert.Equal(gold + 250, Account.Gold);
		Assert.Equal(5, Account.BattleBoosts[2]);
	}

	[Fact]
	public void Bundle_OpensWithItsContents_WhichTheAccountHolds()
	{
		start.StartToTheLoginScreen();
		int gems = Account.Gems, gold = Account.Gold;

		GameOperations.RequestPurchaseShopBundle((int)ShopBundleTypes.StarterPack);
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ModalOpenShopBundle>().Length > 0, "the bundle's contents");
		ReloadAccount();

		Assert.Contains((int)ShopBundleTypes.StarterPack, Account.account.PurchasedBundles);
		Assert.True(Account.HasCharacter(4));
		Assert.True(Account.OwnsItem(3));
		Assert.True(Account.HasBattleFlag(2));
		Assert.Equal(3, Account.BattleBoosts[1]);
		Assert.Equal(gems - 40, Account.Gems);
		Assert.Equal(gold + 200, Account.Gold);
	}

	[Fact]
	public void Barracks_TrainFinishLevelEvolveAndSkin_HoldOnTheServer()
	{
		start.StartToTheLoginScreen();
		int gems = Account.Gems, gold = Account.Gold, orbs = Account.Orbs;

		// The level-25 veteran trains for 225 gold and 220 s, bought off for 4 gems; the knight's
		// 20 orbs make level 2; the veteran evolves (no materials), buys war paint for 30 gems and
		// puts its first skin back on.
		Assert.True(Account.TrainFighter(5));
		Assert.True(Account.FinishTraining(5));
		Account.BoostCharacter(1, 20);
		Account.CommitBoostCharacter();
		Assert.True(Account.UpgradeCharacter(5));
		Assert.True(Account.PurchaseSkinPackage(2, 5));
		Assert.True(Account.SetActiveSkinPackage(1, 5));
		ReloadAccount();

		CharacterData veteran = Account.Characters[5];
		Assert.True(veteran.IsDeployable);
		Assert.Equal(2, veteran.Evolution);
		Assert.Contains(2, veteran.OwnedSkinPackages);
		Assert.Equal(1, veteran.ActiveSkinPackage);
		Assert.Equal(2, Account.Characters[1].Level);
		Assert.Equal(gold - 225, Account.Gold);
		Assert.Equal(gems - 4 - 30, Account.Gems);
		Assert.Equal(orbs - 20, Account.Orbs);
	}

	[Fact]
	public void Workshop_UpgradeEquipAndSell_HoldOnTheServer()
	{
		start.StartToTheLoginScreen();

		// As the console's additem does: the item on the client, then HackAddItem.
		foreach (int item in new[] { 1, 3 })
		{
			Account.AddItem(item);
			GameOperations.HackAddItem(item);
		}
		// The shield is sold for 15 dust, too little for the steel sword's 100; with 100 more (the
		// console's adddust) the iron sword becomes a steel sword (a minute's crafting, finished
		// now for a gem), which goes on the veteran's one slot (as the equip alert's "Equip It!" confirms).
		int gems = Account.Gems;
		Assert.True(Account.SellItem(3));
		Assert.False(Account.UpgradeItem(1));
		GameOperations.HackAddDust(100);
		StartTests.RunUntil(() => Account.Dust == 115, "the added dust");
		Assert.True(Account.UpgradeItem(1));
		Assert.True(Account.FinishCraftingItem(2));
		Account.EquipItem(2, 5, 0);
		Account.ConfirmEquipItem();
		ReloadAccount();

		Assert.Empty(Account.Items);
		Assert.Equal(2, Account.Characters[5].EquippedItems[0]);
		Assert.Equal(15, Account.Dust);
		Assert.Equal(gems - 1, Account.Gems);
	}

	/// <summary>
	/// The account data again from the server, after the ops sent so far (the queue keeps their
	/// order), as the next start loads it.
	/// </summary>
	internal static void ReloadAccount()
	{
		AccountData before = Account.account;
		GameOperations.RequestAccountDataLoad();
		StartTests.RunUntil(() => !ReferenceEquals(Account.account, before), "the account data again");
	}

	public void Dispose()
	{
		start.Dispose();
	}
}
