/*
 * Names twenty achievement kinds, each pinned to an explicit value from 1 to 20.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum AchievementNames
	{
		/// <summary>
		/// No member holds 0, so an unset AchievementNames field holds a value with no name.
		/// </summary>
		CastleRank = 1,
		EvolvedCharacter = 2,
		TrophyCount = 3,
		GoldCount = 4,
		ItemLooted = 5,
		ChallengesCompleted = 6,
		BattleBoostsUsed = 7,
		StarsCollected = 8,
		CharactersToLevel25 = 9,
		UrmukDefeated = 10,
		DragonKingDefeated = 11,
		ElitesAcquired = 12,
		ChestsOpened = 13,
		LootBagsOpened = 14,
		EnemiesKOd = 15,
		FlawlessPvPVictories = 16,
		TroopsTrained = 17,
		FlagsOwned = 18,
		ChestsGifted = 19,
		FriendsAcquired = 20
	}
}
