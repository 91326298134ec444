/*
 * Targeting rules numbered 1 to 13; None is 1, so 0 names nothing.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum TargetingRestrictions
	{
		None = 1,
		Active,
		Dead,
		CanClickAll,
		Alive,
		DeadOrAlive,
		SELF,
		OnlyDefeatedCharacters,
		AllyDead,
		Both,
		Enemy,
		Ally,
		Select
	}
}
