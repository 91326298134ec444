/*
 * Applies one random positive status effect to each target of an ability. ExecuteLogic gathers
 * each distinct target, and on the next OnVisualImpact event every gathered target rolls an index
 * from 0 to 6 and gets the matching buff. The list is then emptied. Init and Remove must be paired
 * so the static subscription is not added twice.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleAbilityEffect_ApplyRandomSEPos : BattleAbilityEffect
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
            // For example, a random value of 0.3 gives 2.1, which floors to 2 and applies
            // HealPowerCOLR; index 0 takes the default case and applies PowerUp.
            int effectIndex = Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * 7);

            switch (effectIndex)
            {
                case 1:
                    item.ApplyEffect(this, EffectTypes.DamageMitigationUpgrade, 5085, 1, 0.25f, false);
                    break;
                case 2:
                    // Cases 2 and 4 scale from the caster's Power, not the target's. With caster
                    // Power 40, case 2 passes 10 and case 4 passes 20 in the third argument.
                    item.ApplyEffect(this, EffectTypes.HealPowerCOLR, 5080, 4, Mathf.FloorToInt(SourceCharacter.CachedCharacter.Power * 0.25f), false);
                    break;
                case 3:
                    item.ApplyEffect(this, EffectTypes.DamageMitigationC, 5081, 1, 0.5f, false);
                    break;
                case 4:
                    item.ApplyEffect(this, EffectTypes.AttackUp, 5083, Mathf.FloorToInt(SourceCharacter.CachedCharacter.Power * 0.5f), 0, false);
                    break;
                case 5:
                    item.ApplyEffect(this, EffectTypes.SpeedUp, 5084, 2, 0, false);
                    break;
                case 6:
                    item.ApplyEffect(this, EffectTypes.ActiveEffectModifier, 4799, 1, 0, false);
                    break;
                default:
                    // The default case scales from the target's own Power: Power 50 gives 25.
                    item.ApplyEffect(this, EffectTypes.PowerUp, 5086, 3, Mathf.FloorToInt(item.CachedCharacter.Power * 0.5f), false);
                    break;
            }
        }

        this.targets.Clear();
    }
}
