/*
 * Heals the target when it deals damage while its current Defense is below its character's stored
 * Defense. Activate returns early at zero Defense or below; otherwise it subscribes to targeted
 * damage applied and visual impact, and Deactivate unsubscribes both.
 */
using UnityEngine;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_MarkOfLight : StatusEffect_Timed_EveryRound
{

    #region General Effect Methods
    
    public StatusEffect_MarkOfLight() {}


    public override void Init()
    {
        base.Init();
        Debug.Log("MarkOfLight Called");
        Negative = false;
    }

public override void Activate()
    {
        if(Target.Defense <= 0)
        {
            //If we magically have zero defense at this point... don't register any heal effects.
            return;
        }
        base.Activate();
        bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
        bm.OnVisualImpact += OnVisualImpact;
        Name = "Mark of Light";
    }

    public override void Deactivate()
    {
        base.Deactivate();
        bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
        bm.OnVisualImpact -= OnVisualImpact;
    }

    public override void IncreaseEffect()
    {
        base.IncreaseEffect();
    }
    
    public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
    {
        if (Target == src)
        {
            // Damage from abilities that have the no-lifesteal effect type grants no heal.
            if (BattleAbility.AbilityHasEffectType(ability,Models.EffectTypes.DamageNoLifesteal))
            {
                return;
            }
            // Only a ratio strictly between 0 and 1 heals: with Defense 40 of 100 and Multiplier
            // 0.5, dealing 20 damage heals 10.
            float mod = Target.Defense / Target.CachedCharacter.Defense;
            if (mod < 1 && mod > 0)
            {
                Target.ApplyHeal(Source, AbilityRef, Multiplier * amount);
            }
        }
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if (Target == src)
        {
            if (AbilityRef.arrayPos.Count > 0)
            {
                int h = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                // An empty tag is passed for the last arrayPos entry.
                BattleManager.FindHealthChange(h, string.Empty);
            }
        }
    }

    public override string GetIconId()
    {
        return "iS1_16";
    }

    #endregion
}
