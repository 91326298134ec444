namespace TorlaNex.MightAndMayhem.Client.Models
{
	/// <summary>
	/// Starts at 1. FriendlyNotSelf is pinned to 15, so 13 and 14 are not members.
	/// </summary>
	public enum TargetingMethods
	{
		SingleEnemy = 1,
		SingleFriendly,
		AllEnemies,
		AllFriendlies,
		AllCharacters,
		Self,
		RandomFriendly,
		RandomEnemy,
		RandomAny,
		RandomAnyNotSelf,
		Any,
		AnyNotSelf,
		FriendlyNotSelf = 15,
	}
}
