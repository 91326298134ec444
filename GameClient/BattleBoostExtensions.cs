/*
 * Resolves a battle boost's ability from game metadata, or null for an unknown ID.
 */
using TorlaNex.MightAndMayhem.Client.Data;

public static class BattleBoostExtensions
{
	public static Ability GetAbility(this BattleBoost boost)
	{
		if (GameMetadata.Abilities.ContainsKey(boost.AbilityID))
		{
			return GameMetadata.Abilities[boost.AbilityID];
		}

		return null;
	}
}
