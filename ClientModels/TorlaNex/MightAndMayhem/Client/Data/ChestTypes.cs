/*
 * Chest and crate kinds valued 0 to 14, followed by alias names that reuse those values.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ChestTypes
	{
		EMPTY,
		SMALL,
		NORMAL,
		LARGE,
		LOCKED,
		BOSS,
        CRATE,
        PREMIUM_CRATE,
        GIFT_CHEST,
        EVENT_CHEST,
        RareChest,
        StandardGear,
        PremiumGear,
        Silver,
        Jackpot,
        /// <summary>
        /// None and INVALID equal EMPTY (0); a new unvalued member added after Premium would get 8
        /// and clash with GIFT_CHEST.
        /// </summary>
        None = EMPTY,
        INVALID = EMPTY,
        Medium = NORMAL,
        MediumChest = NORMAL,
        Locked = LOCKED,
        LockedChest = LOCKED,
        Boss = BOSS,
        BossChest = BOSS,
        Large = LARGE,
        LargeChest = LARGE,
        Small = SMALL,
        SmallChest = SMALL,
        Crate = CRATE,
        Gift = GIFT_CHEST,
        Premium = PREMIUM_CRATE
	}
}
