/*
 * Combines two triggers. When an effect from the same source character deals non-active-ability
 * damage to an enemy, this effect activates again on that enemy. ExecuteLogic then queues the
 * enemy, and the next visual impact event applies a transform to every queued character and clears
 * the queue. Init and Remove pair both subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Transform_LesserVampire : BattleAbilityEffect
{
	private List<CharacterManager> targets = new List<CharacterManager>();

	public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		BattleEvents.OnDamageApplied += OnDamageApplied;
		BattleEvents.OnVisualImpact += OnVisualImpact;
	}

	public override void Remove()
	{
		base.Remove();

		BattleEvents.OnDamageApplied -= OnDamageApplied;
		BattleEvents.OnVisualImpact -= OnVisualImpact;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		if (targets.Contains(target))
			return;

		targets.Add(target);
	}

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
	{
        if (effect == null)
			return;
		if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Active)
			return;
		if (SourceCharacter == null)
			return;
		// The source character must be the one dealing the damage, not the one receiving it.
		if (SourceCharacter != effect.SourceCharacter)
			return;
		if (target == null)
			return;
		// Hits on characters of this effect's own team are ignored.
		if (TeamId == target.TeamId)
			return;

		Activate(target, true, false);
	}

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
		if (targets.Count == 0)
			return;

		foreach (var i in targets)
		{
			if (i == null)
				continue;

			i.ApplyEffect(this, EffectTypes.Transform, 5145, (int)BaseValue, 4156f, true, true, true, "iS71", "BatCloud");
		}

		targets.Clear();
	}
}
