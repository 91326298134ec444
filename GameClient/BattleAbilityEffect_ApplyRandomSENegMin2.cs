/*
 * Applies at least two distinct random negative status effects to each target of an ability.
 * ExecuteLogic gathers each distinct target, and the next OnVisualImpact event gives every
 * gathered target its own count of effects. The effects are then drawn without replacement from a
 * fresh pool, and the target list is emptied.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleAbilityEffect_ApplyRandomSENegMin2 : BattleAbilityEffect
{
    /// <summary>
    /// Holds the distinct targets of the current use, and is emptied after each visual impact.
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

        if (this.targets.Contains(target))
            return;

        this.targets.Add(target);
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (this.targets.Count == 0)
            return;

        foreach (CharacterManager item in this.targets)
        {
            // The count is floored and raised to at least 2: a random value of 0.2 gives 1.4, then
            // 1, then 2 effects, while 0.7 gives 4.9, so 4 effects.
            int totalEffects = Math.Max(2, Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * 7));
            // This pool is rebuilt for each target, so two targets may get the same effects, but
            // one target never gets the same index twice.
            List<int> remains = new List<int>() { 0, 1, 2, 3, 4, 5 };

            for (int i = 0; i < totalEffects; i++)
            {
                // The pick is a position in the pool, not an effect index. For example, with six
                // entries and a random value of 0.5 the position is 3, so remains[3] = 3 applies
                // AttackDown.
                int rand = Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * remains.Count);
                int effectIndex = remains[rand];

                switch (effectIndex)
                {
                    case 1:
                        // Half of the target's Power, floored.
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

                // Removing the used position shrinks the pool, so the next draw for this target
                // chooses only among effects not yet applied.
                remains.RemoveAt(rand);
            }
        }

        this.targets.Clear();
    }
}
