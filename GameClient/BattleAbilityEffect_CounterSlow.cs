/*
 * Uses the apply-effect base unchanged, except that after the base Init it sets the status name to
 * apply to "CounterSlow".
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_CounterSlow : BattleAbilityEffect_ApplyEffect
{
	public BattleAbilityEffect_CounterSlow()
	{
	}

	public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		effectToApply = "CounterSlow";
	}
}
