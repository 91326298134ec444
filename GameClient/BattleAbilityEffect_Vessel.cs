/*
 * Applies a ChainLightning_Target effect to a living target, passing 1 and BaseValue as its two
 * values.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Vessel : BattleAbilityEffect
{
	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		if (target == null)
			return;
		if (target.CachedCharacter.IsDead)
			return;

		target.ApplyEffect(this, EffectTypes.ChainLightning_Target, 5147, 1, BaseValue, false, false, false, string.Empty, string.Empty);
	}
}
