/*
 * Moves part of the damage meant for the target's allies onto the target, which acts as the
 * guardian. Activate fixes Duration at 2 before the base activation and then subscribes to damage
 * allocation, targeted damage allocation and visual impact. Deactivate unsubscribes and removes
 * the effect from the target; OnObjectDestroy goes through Deactivate. Both allocation events lead
 * into OnDamageAllocation, which changes the damage by reference.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using Models = TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_GuardianTarget : StatusEffect_Timed_EveryRound
{
    #region General Effect Methods

    public StatusEffect_GuardianTarget()
    {

    }

    public override void Init()
    {
        base.Init();
        Negative = false;
    }

    public override void Activate()
    {
        // Set ahead of base.Activate, so any use of Duration there sees 2.
        Duration = 2;
        //The Targeted character is the one taking the damage
        base.Activate();
        Debug.Log("activating Guardian Target");
        //I'm the one taking the damage so I'll listen to myself to allocate the damage
        bm.OnDamageAllocation += OnDamageAllocation;
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        bm.OnVisualImpact += OnVisualImpact;
        IncreaseEffect();
        Name = "Guardian";
    }

    /// <summary>
    /// Each guard returns early and leaves the damage untouched: a hit on the guardian itself, a
    /// disrupted or stunned guardian, an evading or enemy recipient, ally-wide AOE damage or
    /// counter-damage, and abilities carrying fixed heals, no-lifesteal damage or cleanse-all.
    /// </summary>
    public void OnDamageAllocation(CharacterManager targ, BattleAbility ability, ref float damage)
    {
        if(targ == Target)
        {
            return;
        }
        if(Target.Disrupted())
        {
            return;
        }
        if (Target.Stunned())
        {
            return;
        }
        if (targ.Evading == true)
        {
            return;
        }

        if (targ.SameTeam(Target) == false)
        {
            return;
        }
        // Without braces, this if controls the whole foreach loop below it.
        if (ability != null)
        foreach (AbilityEffect tef in ability.AbilityRef.EffectList)
        {
            if (tef.TargetingMethod == Models.TargetingMethods.AOEAlly)
            {
                if (tef.EffectType == Models.EffectTypes.Damage || tef.EffectType == Models.EffectTypes.CounterDamage)
                {
                    return;
                }
            }
        }

        if (ability != null)
        {
            foreach(AbilityEffect tef in ability.AbilityRef.EffectList)
            {
                if (tef.EffectType == Models.EffectTypes.FixedHeal)
                {
                    return;
                }
                if (tef.EffectType == Models.EffectTypes.DamageNoLifesteal || tef.EffectType == Models.EffectTypes.CleanseAll)
                {
                    return;
                }
            }
        }

        // The ally keeps (1 - Multiplier) of the hit and the guardian takes the rest: with damage
        // 100 and Multiplier 0.3, the ally's damage becomes 70 and 30 goes to ApplyDamage on the
        // guardian.
        float r = damage * Multiplier;
        float l = 1 - Multiplier;
        damage = damage * l;

        Debug.Log("Dealing damage to [" + Target.CachedCharacter.GetName() + "] From [" + targ.CachedCharacter.GetName() + "]");

        Target.ApplyDamage(targ, AbilityRef, r, false);
    }

    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float damage)
    {
        OnDamageAllocation(targ, ability, ref damage);
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        // The last arrayPos entry is passed to FindHealthChange with the guardian tag; an empty
        // list skips this.
        if (AbilityRef.arrayPos.Count > 0)
        {
            int h = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
            BattleManager.FindHealthChange(h, "iS_Guardian");
        }
    }

    public override void Deactivate()
    {
        Debug.Log("Deactivating Guardian Target");
        bm.OnDamageAllocation -= OnDamageAllocation;
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
        bm.OnVisualImpact -= OnVisualImpact;
        Target.RemoveEffect(this); 
    }

    public override void OnObjectDestroy()
    {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override string GetIconId()
    {
        return "iS1_5";
    }
    #endregion
}
