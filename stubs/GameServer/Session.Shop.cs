// Stand-in for the game's server: the shop, the barracks and the workshop. Each op checks the
// request against the account and the game data as the client's own Account methods do before
// they send it, takes the price, changes the account and answers with what the client's handlers
// read: the new currency totals (CurrencyCountsModified {orbs, gold, gems}, DustModified), a
// changed or added character, a bought bundle. A refused request is answered with the account's
// real totals, so the client's own prediction is put right.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

namespace GameServer
{
	public sealed partial class GameData
	{
		public Character Character(int id) { return Find(file.Characters, c => c.CharacterID == id); }
		public Item Item(int id) { return Find(file.Items, i => i.ID == id); }
		public BattleBoost BattleBoost(int id) { return Find(file.BattleBoosts, b => b.ID == id); }
		public BattleFlag BattleFlag(int id) { return Find(file.BattleFlags, f => f.BattleFlagID == id); }
		public SkinPackage SkinPackage(int id) { return Find(file.SkinPackages, p => p.SkinPackageID == id); }
		public ShopBundle ShopBundle(int type) { return Find(file.ShopBundles, b => b.BundleType == type); }
		public CurrencyTypeModel Currency(CurrencyTypes type) { return Find(file.Currencies, c => c.CurrencyType == type); }

		/// <summary>
		/// What a bundle of this type holds (the data file's ShopBundleContents, by BundleType).
		/// </summary>
		public ShopBundleData ShopBundleContents(int type) { return Find(file.ShopBundleContents, b => b.BundleType == type); }

		static T Find<T>(List<T> list, Func<T, bool> match) where T : class
		{
			return list == null ? null : list.FirstOrDefault(match);
		}
	}

	public sealed partial class Session
	{
		#region Shop

		/// <summary>
		/// {boost id, quantity}: five are sold for the price of four (Account.PurchaseBattleBoost).
		/// </summary>
		void BattleBoostPurchased(int[] request)
		{
			Shop("battle boost", account => {
				BattleBoost boost = server.GameData.BattleBoost(request[0]);
				int quantity = request[1];
				if (boost == null || quantity <= 0)
					return "no such battle boost";
				if (account.CastleLevel < boost.LevelRequirement || account.Trophies < boost.TrophyRequirement)
					return "requirements not met";
				if (!Pay(account, boost.PurchaseCurrencyType, boost.PurchaseCost * (quantity == 5 ? 4 : quantity)))
					return "not enough " + boost.PurchaseCurrencyType;
				int owned;
				account.BattleBoosts.TryGetValue(boost.ID, out owned);
				account.BattleBoosts[boost.ID] = owned + quantity;
				Log("battle boost {0} x{1} bought; {2} owned", boost.ID, quantity, owned + quantity);
				return null;
			});
		}

		void BattleFlagPurchased(int flagId)
		{
			Shop("battle flag", account => {
				BattleFlag flag = server.GameData.BattleFlag(flagId);
				if (flag == null)
					return "no such battle flag";
				if (account.BattleFlags.Contains(flagId))
					return "already owned";
				if (account.CastleLevel < flag.LevelRequirement || account.Trophies < flag.TrophyRequirement)
					return "requirements not met";
				if (flag.PurchaseCost > 0 && !Pay(account, flag.CurrencyTypeID, flag.PurchaseCost))
					return "not enough " + flag.CurrencyTypeID;
				account.BattleFlags.Add(flagId);
				Log("battle flag {0} bought", flagId);
				return null;
			});
		}

		void BattleFlagActivated(int flagId)
		{
			Shop("battle flag activation", account => {
				if (!account.BattleFlags.Contains(flagId))
					return "flag " + flagId + " not owned";
				account.ActiveBattleFlagID = flagId;
				Log("battle flag {0} active", flagId);
				return null;
			}, false);
		}

		/// <summary>
		/// The share of the castle's gold cap to fill, bought with gems (Account.PurchaseGold).
		/// </summary>
		void PurchaseGoldPackage(float ratio)
		{
			Shop("gold pack", account => {
				int amount = account.GetGoldStorageAmount(ratio);
				if (amount <= 0)
					return "gold storage is full";
				if (!Pay(account, CurrencyTypes.Gems, DataUtils.ConvertGoldToGems(amount)))
					return "not enough gems";
				account.Gold += amount;
				Log("gold pack of {0} bought; gold {1}", amount, account.Gold);
				return null;
			});
		}

		/// <summary>
		/// A bundle is bought once, for gems; its contents come back in ShopBundlePurchased.
		/// </summary>
		void PurchaseShopBundle(int bundleType)
		{
			Shop("bundle", account => {
				ShopBundle bundle = server.GameData.ShopBundle(bundleType);
				ShopBundleData contents = server.GameData.ShopBundleContents(bundleType);
				if (bundle == null || contents == null)
					return "no such bundle";
				if (account.PurchasedBundles.Contains(bundleType))
					return "already bought";
				if (!Pay(account, CurrencyTypes.Gems, bundle.Cost))
					return "not enough gems";
				account.PurchasedBundles.Add(bundleType);
				account.Gold = Math.Min(DataUtils.GetCastleGoldCap(account.CastleLevel), account.Gold + contents.Gold);
				account.Gems += contents.Gems;
				account.Orbs += contents.Orbs;
				foreach (KeyValuePair<int, int> boost in contents.BattleBoosts)
				{
					int owned;
					account.BattleBoosts.TryGetValue(boost.Key, out owned);
					account.BattleBoosts[boost.Key] = owned + boost.Value;
				}
				foreach (TreasureChest item in contents.Items.Where(i => i.Item > 0))
					AddItem(account, item.Item, DateTime.UtcNow);
				foreach (int flag in contents.BattleFlags.Where(f => !account.BattleFlags.Contains(f)))
					account.BattleFlags.Add(flag);
				foreach (int character in contents.Characters)
				{
					if (AddCharacter(account, character) == null)
						Log("bundle {0}: character {1} already owned or unknown", bundleType, character);
				}
				Log("bundle {0} bought", bundleType);
				Reply(GameServerOps.ShopBundlePurchased, contents);
				return null;
			});
		}

		#endregion

		#region Barracks

		/// <summary>
		/// Hiring at the character's price, once the castle has reached its level (Account.PurchaseCharacter).
		/// </summary>
		void CharacterPurchase(int characterId)
		{
			Shop("character", account => {
				Character character = server.GameData.Character(characterId);
				if (character == null || account.Characters.ContainsKey(characterId))
					return "no such character, or already owned";
				if (account.CastleLevel < character.StartingLevel)
					return "castle level too low";
				if (!Pay(account, character.PurchaseCurrencyType, character.PurchaseCost))
					return "not enough " + character.PurchaseCurrencyType;
				Reply(GameServerOps.CharacterAdded, AddCharacter(account, characterId));
				return null;
			});
		}

		/// <summary>
		/// Hiring before the castle has reached the character's level, for its early price in gems
		/// (Account.EarlyPurchaseCharacter).
		/// </summary>
		void CharacterEarlyAllianceUnlock(int characterId)
		{
			Shop("early character", account => {
				Character character = server.GameData.Character(characterId);
				if (character == null || account.Characters.ContainsKey(characterId))
					return "no such character, or already owned";
				if (!Pay(account, CurrencyTypes.Gems, character.EarlyPurchaseCost))
					return "not enough gems";
				Reply(GameServerOps.CharacterAdded, AddCharacter(account, characterId));
				return null;
			});
		}

		/// <summary>
		/// {character id, orbs}: the orbs go into the character's boost, and each level's
		/// requirement met raises its level, up to the castle's level cap (Account.BoostCharacter).
		/// The client has taken the orbs before asking and may boost again before this answer comes,
		/// so a boost done is answered with the character alone (the totals only when refused).
		/// </summary>
		void CharacterBoost(int[] request)
		{
			Barracks("boost", request[0], (account, character) => {
				int orbs = request[1];
				if (orbs <= 0 || account.Orbs < orbs)
					return "not enough orbs";
				account.Orbs -= orbs;
				character.Boost += orbs;
				int cap = account.CastleLevel * 5 + 5;
				while (character.Level < cap && character.Boost >= CharacterData.GetBoostRequirementForLevel(character.Level))
				{
					character.Boost -= CharacterData.GetBoostRequirementForLevel(character.Level);
					character.Level++;
				}
				return null;
			}, false);
		}

		void CharacterTraining(int characterId)
		{
			Barracks("training", characterId, (account, character) => {
				if (!Pay(account, CurrencyTypes.Gold, character.TrainingCurrencyCost))
					return "not enough gold";
				character.CompletionTime = DateTime.UtcNow.AddSeconds(character.TrainingTimeCost);
				return null;
			});
		}

		/// <summary>
		/// {character id, gems}: the client prices the time left before it sends; time only runs
		/// down, so its price is at least the server's.
		/// </summary>
		void CharacterFinishTraining(int[] request)
		{
			Barracks("finish training", request[0], (account, character) => {
				if (character.CompletionTime == DataUtils.MaxValue)
					return "not training";
				int cost = request[1];
				if (cost < character.FinishTrainingCost || !Pay(account, CurrencyTypes.Gems, cost))
					return "not enough gems";
				character.CompletionTime = DateTime.UtcNow;
				return null;
			});
		}

		/// <summary>
		/// Evolution: from the level the next evolution needs, for the price of the materials the
		/// account lacks, which take the owned ones (Account.UpgradeCharacter).
		/// </summary>
		void CharacterUpgrade(int characterId)
		{
			Barracks("evolution", characterId, (account, character) => {
				Character data = server.GameData.Character(characterId);
				Evolution next;
				if (data.AtMaxEvolution(character.Evolution) || !data.Evolutions.TryGetValue(character.Evolution + 1, out next))
					return "at its last evolution";
				if (character.Level < data.GetNextEvolutionLevel(character.Evolution))
					return "level too low";
				List<int> materials = next.EvolutionMats ?? new List<int>();
				int cost = materials.Where(m => !Owns(account, m)).Sum(m => server.GameData.Item(m) == null ? 0 : server.GameData.Item(m).BuyValue);
				if (!Pay(account, CurrencyTypes.Gems, cost))
					return "not enough gems";
				foreach (int material in materials.Where(m => Owns(account, m)).ToList())
					RemoveItem(account, material);
				character.Evolution++;
				return null;
			});
		}

		/// <summary>
		/// {character id, package id}: bought for gems and worn at once (Account.PurchaseSkinPackage).
		/// </summary>
		void CharacterSkinPackagePurchase(int[] request)
		{
			Barracks("skin purchase", request[0], (account, character) => {
				SkinPackage package = server.GameData.SkinPackage(request[1]);
				if (package == null || character.OwnedSkinPackages.Contains(package.SkinPackageID))
					return "no such skin package, or already owned";
				if (!Pay(account, CurrencyTypes.Gems, package.PurchaseCost))
					return "not enough gems";
				character.OwnedSkinPackages.Add(package.SkinPackageID);
				character.ActiveSkinPackage = package.SkinPackageID;
				return null;
			});
		}

		void CharacterSkinPackageActivate(int[] request)
		{
			Barracks("skin activation", request[0], (account, character) => {
				if (!character.OwnedSkinPackages.Contains(request[1]) || server.GameData.SkinPackage(request[1]) == null)
					return "skin package not owned";
				character.ActiveSkinPackage = request[1];
				return null;
			});
		}

		#endregion

		#region Workshop

		/// <summary>
		/// An owned item becomes its upgrade, crafting for the upgrade's time, for the upgrade's
		/// cost in dust (Account.UpgradeItem).
		/// </summary>
		void WorkshopItemUpgrade(int itemId)
		{
			Shop("item upgrade", account => {
				Item item = server.GameData.Item(itemId);
				Item upgrade = item == null ? null : server.GameData.Item(item.UpgradeItem);
				if (upgrade == null || !Owns(account, itemId))
					return "item not owned, or it has no upgrade";
				ItemData crafting;
				if (account.Items.TryGetValue(upgrade.ID, out crafting) && crafting.NumberCrafting > 0)
					return "already crafting its upgrade";
				if (!Pay(account, CurrencyTypes.Dust, upgrade.UpgradeCost))
					return "not enough dust";
				RemoveItem(account, itemId);
				AddItem(account, upgrade.ID, DateTime.UtcNow.AddSeconds(upgrade.CraftingTimeCost));
				Log("item {0} upgrading to {1}", itemId, upgrade.ID);
				Reply(GameServerOps.DustModified, account.Dust);
				return null;
			}, false);
		}

		/// <summary>
		/// Crafting finished now, for gems by the time left (Account.FinishCraftingItem).
		/// </summary>
		void WorkshopItemUpgradeComplete(int itemId)
		{
			Shop("item crafting", account => {
				ItemData item;
				if (!account.Items.TryGetValue(itemId, out item) || item.NumberCrafting == 0)
					return "not crafting";
				if (!Pay(account, CurrencyTypes.Gems, item.FinishCraftingCost))
					return "not enough gems";
				item.CompletionTime = DateTime.UtcNow;
				Log("item {0} crafted", itemId);
				return null;
			});
		}

		void WorkshopItemSell(int itemId)
		{
			Shop("item sale", account => {
				Item item = server.GameData.Item(itemId);
				if (item == null || !Owns(account, itemId))
					return "item not owned";
				account.Dust += item.DustValue;
				RemoveItem(account, itemId);
				Log("item {0} sold; dust {1}", itemId, account.Dust);
				Reply(GameServerOps.DustModified, account.Dust);
				return null;
			}, false);
		}

		/// <summary>
		/// Every finished copy of the item, each for its dust value (Account.SellItemAll).
		/// </summary>
		void WorkshopItemSellAll(int itemId)
		{
			Shop("item sale", account => {
				Item item = server.GameData.Item(itemId);
				if (item == null || !Owns(account, itemId))
					return "item not owned";
				int copies = account.Items[itemId].NumberOwned;
				account.Dust += item.DustValue * copies;
				for (int i = 0; i < copies; i++)
					RemoveItem(account, itemId);
				Log("{0} of item {1} sold; dust {2}", copies, itemId, account.Dust);
				Reply(GameServerOps.DustModified, account.Dust);
				return null;
			}, false);
		}

		/// <summary>
		/// {item id, character id, slot}: the item leaves the inventory and is bound to the slot,
		/// replacing what the slot held (Account.EquipItem).
		/// </summary>
		void WorkshopItemEquip(int[] request)
		{
			Barracks("equip", request[1], (account, character) => {
				int itemId = request[0], slot = request[2];
				if (!Owns(account, itemId))
					return "item not owned";
				if (slot < 0 || slot > 2 || slot >= server.GameData.Character(character.CharacterID).GetItemSlots(character.Evolution))
					return "no such slot";
				if (character.EquippedItems == null)
					character.EquippedItems = new List<int>();
				if (character.EquippedItems.Contains(itemId))
					return "already equipped";
				while (character.EquippedItems.Count < 3)
					character.EquippedItems.Add(-1);
				RemoveItem(account, itemId);
				character.EquippedItems[slot] = itemId;
				return null;
			});
		}

		/// <summary>
		/// Debug: one finished copy of the item (the console has already added it on the client).
		/// </summary>
		void HackAddItem(int itemId)
		{
			Shop("item hack", account => {
				if (server.GameData.Item(itemId) == null)
					return "no such item";
				AddItem(account, itemId, DateTime.UtcNow);
				Log("[hack] item {0} added", itemId);
				return null;
			}, false);
		}

		#endregion

		#region Account changes

		/// <summary>
		/// Runs a purchase on the signed-in account under its lock. The purchase returns null when
		/// done, or why it was refused. The currency totals are sent either way, unless the op
		/// changes no currency.
		/// </summary>
		void Shop(string what, Func<AccountData, string> purchase, bool sendCurrencies = true)
		{
			if (!SignedIn(what))
				return;
			AccountData account = session.Account.Data.account;
			lock (session.Account)
			{
				string refused = purchase(account);
				if (refused != null)
				{
					Log("{0} refused: {1}", what, refused);
					sendCurrencies = true;
				}
				if (sendCurrencies)
					Reply(GameServerOps.CurrencyCountsModified, new int[] { account.Orbs, account.Gold, account.Gems });
			}
		}

		/// <summary>
		/// A change to one owned character; the character comes back in CharacterModified, as it now
		/// stands (also when refused), then the currency totals.
		/// </summary>
		void Barracks(string what, int characterId, Func<AccountData, CharacterData, string> change, bool sendCurrencies = true)
		{
			Shop(what, account => {
				CharacterData character;
				if (!account.Characters.TryGetValue(characterId, out character))
					return "character " + characterId + " not owned";
				string refused = change(account, character);
				if (refused == null)
					Log("{0} of character {1}: level {2}, boost {3}, evolution {4}, skin {5}", what, characterId, character.Level, character.Boost, character.Evolution, character.ActiveSkinPackage);
				Reply(GameServerOps.CharacterModified, character);
				return refused;
			}, sendCurrencies);
		}

		static bool Pay(AccountData account, CurrencyTypes currency, int cost)
		{
			if (cost < 0)
				return false;
			switch (currency)
			{
				case CurrencyTypes.Gold: if (account.Gold < cost) return false; account.Gold -= cost; return true;
				case CurrencyTypes.Gems: if (account.Gems < cost) return false; account.Gems -= cost; return true;
				case CurrencyTypes.Orbs: if (account.Orbs < cost) return false; account.Orbs -= cost; return true;
				case CurrencyTypes.Dust: if (account.Dust < cost) return false; account.Dust -= cost; return true;
				case CurrencyTypes.Tokens: if (account.Tokens < cost) return false; account.Tokens -= cost; return true;
				default: return false;
			}
		}

		/// <summary>
		/// A new character at the account's starting level (the mean of its three highest levels, 5
		/// with fewer than three); an elite takes over its linked fighter's data (Account.AddCharacter).
		/// </summary>
		CharacterData AddCharacter(AccountData account, int characterId)
		{
			Character data = server.GameData.Character(characterId);
			if (data == null || account.Characters.ContainsKey(characterId))
				return null;
			List<int> levels = account.Characters.Values.Select(c => c.Level).OrderByDescending(l => l).Take(3).ToList();
			var character = new CharacterData(characterId, levels.Count < 3 ? 5 : levels.Sum() / 3) { CompletionTime = DateTime.UtcNow, EquippedItems = new List<int>() };
			CharacterData fighter;
			if (data.IsElite && account.Characters.TryGetValue(data.LinkedFighterId, out fighter))
			{
				character = new CharacterData(fighter) { CharacterID = characterId, Evolution = 1 };
				account.Characters.Remove(fighter.CharacterID);
			}
			account.Characters.Add(characterId, character);
			Log("character {0} added at level {1}", characterId, character.Level);
			return character;
		}

		static bool Owns(AccountData account, int itemId)
		{
			ItemData item;
			return account.Items.TryGetValue(itemId, out item) && item.NumberOwned > 0;
		}

		static void AddItem(AccountData account, int itemId, DateTime completionTime)
		{
			ItemData item;
			if (account.Items.TryGetValue(itemId, out item))
			{
				item.Quantity++;
				item.CompletionTime = completionTime;
			}
			else
				account.Items.Add(itemId, new ItemData(itemId, completionTime) { ItemGuid = Guid.NewGuid() });
		}

		static void RemoveItem(AccountData account, int itemId)
		{
			ItemData item = account.Items[itemId];
			if (item.Quantity <= 1)
				account.Items.Remove(itemId);
			else
				item.Quantity--;
		}

		#endregion
	}
}
