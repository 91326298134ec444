/*
 * Battle flag effects valued 0 to 6, NONE being the default 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum BattleFlagAbilities
	{
		NONE,
		CHEST_GOLD,
		CHEST_ORBS,
		CHEST_MATS,
		TROOP_TIME,
		CHEST_BOOST,
		PVP_CHEST_QUALITY
	}
}
