/*
 * Holds targets from ExecuteLogic until this ability's visual impact fires. It then applies a
 * VoidLink effect carrying BaseValue and Multiplier to each held target and clears the list.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_VoidRage : BattleAbilityEffect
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

		// A target executed twice before the impact is kept only once, so it receives a single
		// VoidLink.
		if (targets.Contains(target))
			return;

		targets.Add(target);
	}

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
        if (SourceAbility == null)
			return;
        // Impacts raised by other abilities leave the held targets in place for a later matching
        // impact.
        if (SourceAbility != ability)
			return;

		if (targets.Count == 0)
			return;

		foreach (var i in targets)
		{
			i.ApplyEffect(this, EffectTypes.VoidLink, 5148, (int)BaseValue, Multiplier, false, false, true, string.Empty, string.Empty);
		}

		targets.Clear();
	}
}
