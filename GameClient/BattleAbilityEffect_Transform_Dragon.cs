/*
 * Applies a transform to the effect's own source character instead of the target it is given. It
 * also activates itself again whenever that character takes damage from an opposing team's effect
 * that is not from an active ability. Init subscribes to damage events and Remove unsubscribes, so
 * the retrigger only works while the effect is installed.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Transform_Dragon : BattleAbilityEffect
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

		SourceCharacter.ApplyEffect(this, EffectTypes.Transform, 5142, (int)BaseValue, 1081f, false, true, true, "iS31", "DragonBlood");
	}

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
	{
        if (SourceCharacter == null)
            return;
        if (SourceCharacter != target)
			return;
        if (effect == null)
			return;
		// Damage from an effect with no source ability still passes this check.
		if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Active)
			return;
        if (effect.TeamId == TeamId)
			return;

        Activate(null, true, false);
    }
}
