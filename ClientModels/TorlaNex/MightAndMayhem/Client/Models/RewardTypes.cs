/*
 * Reward kinds numbered 1 to 8, SmallChest first; none is 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum RewardTypes
	{
		SmallChest = 1,
		RegularChest,
		LargeChest,
		BossChest,
		BattleBoost,
		Orbs,
		Gold,
		Gems
	}
}
