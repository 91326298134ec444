/*
 * Currency kinds numbered 1 to 23, followed by alias names that reuse those values.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum CurrencyTypes
	{
		Orbs = 1,
		Gold,
		Gems,
		Dust,
		Tokens,
		EventCurrency,
		Diamond,
		HardCash,
		Souls,
		DailyTokens,
		RuntimeUsable,
		PremiumCurrency,
		Commander,
		Essence,
		Coins,
		Credits,
		KarmaPoint,
		DarkEssence,
		UP,
		SP,
		/// <summary>
		/// Hard (21) and Premium (22) are values apart from HardCash (8) and PremiumCurrency (12).
		/// </summary>
		Hard,
		Premium,
		AscensionDust,
		GEMS = Gems,
		GOLD = Gold,
		ORBS = Orbs,
		GemCount = Gems,
		GoldCount = Gold,
		OrbCount = Orbs,
		DustCount = Dust,
		TokenCount = Tokens,
		CraftingDust = Dust,
		ItemDust = Dust
	}
}
