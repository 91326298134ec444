/*
 * Sale kinds numbered from 1 to 58, with only the first two pinned and the rest counting up
 * implicitly.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum SaleTypes
	{
		/// <summary>
		/// No member is 0, so an unset SaleTypes value has no name.
		/// </summary>
		STANDARD_CRATE = 1,
		PREMIUM_CRATE = 2,
		/// <summary>
		/// Implicit numbering continues from PREMIUM_CRATE, so ELITE_TOURNAMENT_ENTRY_FEE is 3 and
		/// REVIVE_AND_CONTINUE is 11; inserting or removing any member shifts every later value.
		/// </summary>
		ELITE_TOURNAMENT_ENTRY_FEE,
		BUNDLE_ID,
		FLAG_ID,
		SKIN_ID,
		BATTLE_BOOST_ID,
		WORLD_EVENT_CONTINUE,
		REVIVE_TIME,
        UNUSED_1,
		REVIVE_AND_CONTINUE,
        ITEM_UNEQUIP,
        ITEM_UPGRADE,
        CHARACTER_EVOLVE,
        GOLD_FILL,
		BUNDLE_ALL,
		FLAG_ALL,
		SKIN_ALL,
		BATTLE_BOOST_ALL,
		REVIVE_COST,
		REVIVE_FINISH,
		XP_BOOST,
		BATTLE_BOOST_PACK_ID,
		BATTLE_BOOST_PACK_ALL,
		ALLIANCE_CREATION_COST,
		ALLIANCE_BOOST_ID,
		ALLIANCE_BOOST_ALL,
		ALLIANCE_RAID_COST,
		ALLIANCE_RAID_COOLDOWN,
		WORLDEVENT_STANDARD_CRATE,
		WORLDEVENT_PREMIUM_CRATE,
		WORLDEVENT_CHARACTER_ID,
		WORLDEVENT_FLAG_ID,
		FIGHTER_CRATE,
		/// <summary>
		/// AllianceCreation (36) is a separate value from ALLIANCE_CREATION_COST (25), not an
		/// alias.
		/// </summary>
		AllianceBoostPurchase,
		AllianceCreation,
		RaidCooldown,
		ShopBattleFlag_Gems,
		ShopBattleFlag_RanchStock,
		ShopBattleFlag,
		ConstructionSpeedUp_TrainingTimer,
		HeroPack,
		BundlePurchase,
		GemPack,
		SALE_BATTLE_BOOST,
		PLAYER_EVENT,
		LEVEL_UP_CHARACTER,
		LEVEL_UP_CHARACTER_FINISH,
		GemCost_BattleBoostItem,
		GemCost_BattleBoostItems,
		GemCost_MultipleBattleBoostItem,
		GemCost_MultipleBattleBoostItems,
		KarmaCost_BattleFlagItem,
		GemCost_BattleFlagItem,
		GemCost_BattleFlagItems,
		GemCost_GoldStorageRefill,
		ShopItemHeart_EventStorePremium,
		ShopItemHeart_EventStoreStandard
	}
}
