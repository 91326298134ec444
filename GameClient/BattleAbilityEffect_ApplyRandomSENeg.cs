/*
 * Applies one random negative status effect to each target of an ability. ExecuteLogic gathers
 * each distinct target, and the next OnVisualImpact event rolls an effect for every gathered
 * target and then empties the list. Init and Remove must be paired, because each Init adds another
 * subscription to the static event.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleAbilityEffect_ApplyRandomSENeg : BattleAbilityEffect
{
    /// <summary>
    /// Filled by ExecuteLogic and emptied after each visual impact, so one use of the ability never
    /// carries targets into the next.
    /// </summary>
    private List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        this.targets.Clear();

        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();

        this.targets.Clear();

        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        // A target that is hit again in the same use is added only once, so it gets only one roll.
        if (this.targets.Contains(target))
            return;

        this.targets.Add(target);
    }

    /// <summary>
    /// Does not compare the ability argument with this effect's ability; it runs on any visual
    /// impact while targets are waiting.
    /// </summary>
    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (this.targets.Count == 0)
            return;

        foreach (CharacterManager item in this.targets)
        {
            // Each target gets its own roll. For example, a random value of 0.5 gives 3.5, which
            // floors to 3 and applies AttackDown; index 0 falls through to the default case.
            int effectIndex = Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * 7);

            switch (effectIndex)
            {
                case 1:
                    // The value is half of the target's own Power, floored: with Power 31 it is
                    // 15.
                    item.ApplyEffect(this, EffectTypes.CritVulnerabilityBuff, 5089, 2, Mathf.FloorToInt(item.CachedCharacter.Power * 0.5f));
                    break;
                case 2:
                    item.ApplyEffect(this, EffectTypes.SpeedDown, 5090, 2, 0.5f);
                    break;
                case 3:
                    item.ApplyEffect(this, EffectTypes.AttackDown, 5091, 4, Potency);
                    break;
                case 4:
                    item.ApplyEffect(this, EffectTypes.ConditionImmunity, 5092, 1, 0);
                    break;
                case 5:
                    item.ApplyEffect(this, EffectTypes.Distracted, 5093, 2, 0.5f);
                    break;
                case 6:
                    item.ApplyEffect(this, EffectTypes.Invulnerable, 5094, 2, 0);
                    break;
                default:
                    item.ApplyEffect(this, EffectTypes.MitigationDown, 5095, 2, 0);
                    break;
            }
        }

        // Clearing here means a later impact with no new ExecuteLogic calls applies nothing.
        this.targets.Clear();
    }
}
