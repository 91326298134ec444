/*
 * Defers a transform until the owning ability's visual impact. ExecuteLogic queues each distinct
 * target, and OnVisualImpact, subscribed between Init and Remove, applies the transform to every
 * queued target and then clears the queue.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Transform_ChickenOrDragon : BattleAbilityEffect
{
	private List<CharacterManager> targets = new List<CharacterManager>();

	public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		BattleEvents.OnVisualImpact += OnVisualImpact;
	}

	public override void Remove()
	{
		base.Remove();

		BattleEvents.OnVisualImpact -= OnVisualImpact;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		if (targets.Contains(target))
			return;

		targets.Add(target);
	}

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
        if (SourceAbility == null)
			return;
        // Impact events from other abilities are ignored, so the queue keeps waiting for this
        // ability's own impact.
        if (SourceAbility != ability)
			return;

		if (targets.Count == 0)
			return;

		foreach (var i in targets)
		{
			if (i == null)
				continue;

			i.ApplyEffect(this, EffectTypes.Transform, 5141, (int)BaseValue, 1069f, true, true, true, "iS20", "Transmogrify");
		}

		targets.Clear();
	}
}
