/*
 * Defers life-leech damage until the ability's visual hit lands. ExecuteLogic only records each
 * target once, and OnVisualImpact, subscribed in Init and unsubscribed in Remove, applies
 * Damage_LifeLeech to every recorded target and then empties the list.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_LifeLeech : BattleAbilityEffect
{
    #region Fields

    /// <summary>
    /// Holds the targets waiting between execution and impact. Duplicates are kept out, so a target
    /// executed twice in one cast is hit once.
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

        // The impact's own target argument is not used, so every recorded target is hit, with
        // BaseValue as the value and Potency as the potency.
        foreach (CharacterManager linkedTarget in targets)
        {
            if (linkedTarget == null)
                continue;

            linkedTarget.ApplyEffect(this, EffectTypes.Damage_LifeLeech, (int)BackEnd.BELocalizedResponses.SEApplied_LifeLeech, (int)BaseValue, Potency, true, true, true, string.Empty, string.Empty);
        }

        // Clearing the list lets the next cast start with no carried-over targets.
        targets.Clear();
    }

    #endregion
}
