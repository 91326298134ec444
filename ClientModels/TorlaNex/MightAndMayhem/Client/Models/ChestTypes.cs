/*
 * Chest kinds numbered 0 to 14; every name after Jackpot is an alias that reuses one of those
 * numbers.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum ChestTypes
	{
		EMPTY = 0,
		SMALL = 1,
		NORMAL = 2,
		LARGE = 3,
		LOCKED = 4,
		BOSS = 5,
		CRATE = 6,
		PREMIUM_CRATE = 7,
		GIFT_CHEST = 8,
		EVENT_CHEST = 9,
		RareChest = 10,
		StandardGear = 11,
		PremiumGear = 12,
		Silver = 13,
		Jackpot = 14,
		/// <summary>
		/// Aliases share a value, so a switch cannot list two names for the same value, and
		/// ToString may return either name.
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
