/*
 * Daily reward kinds valued 0 to 5, Orbs being 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum DailyRewardTypes
	{
		Orbs,
		Gold,
		Gems,
		Item,
		BattleBoost,
		Chest
	}
}
