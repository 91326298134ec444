/*
 * Delays applying Neg_MarkedForDeath until the source ability's visual impact. ExecuteLogic
 * gathers distinct targets, and OnVisualImpact, hooked up in Init and released in Remove, marks
 * each gathered target and clears the list.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_MarkedForDeath : BattleAbilityEffect
{
    #region Fields

    /// <summary>
    /// Holds the targets awaiting the impact. Duplicates are skipped, so each target is marked once
    /// per cast.
    /// </summary>
    private List<CharacterManager> targets = new List<CharacterManager>();
    #endregion

    #region Main Methods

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

    #endregion

    #region Effect Handlers

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (SourceAbility == null)
            return;

        if (SourceAbility != ability)
            return;

        if (targets.Count == 0)
            return;

        // Every gathered target is marked, whatever target the impact names, and null entries are
        // skipped.
        foreach (CharacterManager linkedTarget in targets)
        {
            if (linkedTarget == null)
                continue;

            // Value and potency are fixed at 2 and 1.0 here rather than taken from BaseValue or
            // Potency.
            linkedTarget.ApplyEffect(this, EffectTypes.Neg_MarkedForDeath, (int)BackEnd.BELocalizedResponses.SEApplied_MarkedForDeath, 2, 1.0f, true, true, true, string.Empty, string.Empty);
        }

        targets.Clear();
    }

    #endregion
}
