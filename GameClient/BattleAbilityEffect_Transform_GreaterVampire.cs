/*
 * Collects targets in ExecuteLogic, then applies a transform to each of them on the next visual
 * impact event and clears the list. The handler does not compare the impact's ability with
 * SourceAbility, so the first impact raised after ExecuteLogic flushes the queue.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Transform_GreaterVampire : BattleAbilityEffect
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
		if (targets.Count == 0)
			return;

		foreach (var i in targets)
		{
			// Null entries are skipped, but they are still removed by the Clear below.
			if (i == null)
				continue;

			i.ApplyEffect(this, EffectTypes.Transform, 5145, (int)BaseValue, 4158f, false, true, true, "iS70", "BatCloud");
		}

		targets.Clear();
	}
}
