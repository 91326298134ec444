/*
 * Ability kinds numbered 1 to 21, with ACTIVE and ActiveAbility as aliases of Active.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum AbilityTypes
	{
		Active = 1,
		Passive,
		/// <summary>
		/// Invalid is 3, not 0, and no member is 0.
		/// </summary>
		Invalid,
		FighterAbility,
		Reactive,
		Dot,
		CounterAttack,
		Skill,
		Self,
		Headquarters,
		Item,
		BLESSING,
		Attton,
		DefaultAttack,
		Boost,
		PluginHeroAbility,
		Super,
		Generated,
		CHANNEL,
		CurPlayerAction,
		Melee,
		ACTIVE = Active,
		ActiveAbility = Active
	}
}
