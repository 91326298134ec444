/*
 * Account reward kinds valued 0 to 8, Character being 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum AccountRewardTypes
	{
		Character,
		Item,
		BattleBoost,
		BattleFlag,
		Gems,
		StandardCharacterCrates,
		PremiumCharacterCrates,
		StandardItemCrates,
		PremiumItemCrates
	}
}
