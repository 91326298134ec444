using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// This effect provides a 100% chance for a character to survive lethal Damage.
/// This is to prevent the character from "undoing" the effect of the ability itself. Have it cached and re-apply upon Visual Impact
/// </summary>
public class BattleAbilityEffect_GuardianShield : BattleAbilityEffect
{
    List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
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

        // Duplicates are skipped, so a character queued twice gets a single survival status per
        // impact.
        targets.Add(target);
    }

    /// <summary>
    /// Impacts from other abilities are ignored. Each queued character gets SpendMagicToSurvive
    /// with a value of 1, and the queue is then emptied so the next impact starts fresh.
    /// </summary>
    void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (SourceAbility == null)
            return;

        if (SourceAbility != ability)
            return;

        if (targets.Count == 0)
            return;

        foreach (var character in targets)
        {
            if (character == null)
                continue;

            character.ApplyEffect(this, EffectTypes.SpendMagicToSurvive, 5110, 1, 0, false, true, true);
        }

        targets.Clear();
    }
}
