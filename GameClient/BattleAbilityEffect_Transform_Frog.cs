/*
 * Applies a transform to its targets only once the owning ability's visual impact occurs.
 * ExecuteLogic collects each target once, and the matching impact event applies the effect to all
 * of them and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Transform_Frog : BattleAbilityEffect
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
        if (SourceAbility != ability)
			return;

		// An impact with nothing queued, such as a later impact from the same ability, does
		// nothing.
		if (targets.Count == 0)
			return;

		foreach (var i in targets)
		{
			if (i == null)
				continue;

			i.ApplyEffect(this, EffectTypes.Transform, 5143, (int)BaseValue, 1078f, true, true, true, "iS22", "Polymorph");
		}

		targets.Clear();
	}
}
