/*
 * Applies a transform to its own source character whenever it executes, whatever target it is
 * given. Through its damage subscription, enemy damage to that character from anything other than
 * an active ability activates it again, and Remove drops the subscription.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Transform_Werewolf : BattleAbilityEffect
{
	public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		BattleEvents.OnDamageApplied += OnDamageApplied;
	}

	public override void Remove()
	{
		base.Remove();

		BattleEvents.OnDamageApplied -= OnDamageApplied;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		if (SourceCharacter == null)
			return;

		SourceCharacter.ApplyEffect(this, EffectTypes.Transform, 5146, (int)BaseValue, 1066f, false, true, true, "iS24", "LycanFang");
	}

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
	{
        if (SourceCharacter == null)
            return;
        // Only damage received by the source character itself counts.
        if (SourceCharacter != target)
			return;
        if (effect == null)
			return;
		if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Active)
			return;
        if (effect.TeamId == TeamId)
			return;

        Activate(null, true, false);
    }
}
