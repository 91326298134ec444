/*
 * Polarize status effect with two polarities chosen by Stacks: 1 is the negative form and any
 * other value the positive form, each with its own fx, shader swap and icon. Damage dealt or taken
 * by the affected character is scaled by 1.5 in the negative form and 0.5 in the positive form.
 * Opponents who hit the character with non-Super ability effects are collected in targets during
 * OnDamageApplied. When an ability animation completes, each of them receives a Polarize with the
 * same name, Stacks and Potency, and the list is then cleared.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Polarize : StatusEffect
{
    /// <summary>
    /// Attackers gathered between ability animations; an attacker that hits several times appears
    /// once per hit, and ApplyEffect is called for it that many times.
    /// </summary>
    List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init()
    {
        base.Init();

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Activate()
    {
        base.Activate();

        LoadFX();
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;

        CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.Polarize_Pos);
        CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.Polarize_Neg);

        if (fx != null)
        {
            GameObject.Destroy(fx);
        }
    }

    protected override string IconId()
    {
        return "iS50";
    }

    private void OnBattleStartIn()
    {
        if (!Data.HasActivated)
        {
            return;
        }

        LoadFX();
    }

    /// <summary>
    /// Example: with Stacks 1, 100 damage becomes 150; with Stacks 2, it becomes 50. Stacks is not
    /// read as a count here, only compared with 1.
    /// </summary>
    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
    {
        if(effect == null)
        {
            return;
        }

        if(TargetCharacter == null)
        {
            return;
        }

        // No Unwanted Mitigation
        if(TargetCharacter != effect.SourceCharacter && TargetCharacter != target)
        {
            return;
        }

        // Mitigation
        damage = damage * (Stacks == 1 ? 1.5f : 0.5f);
    }

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (effect == null)
        {
            return;
        }

        if (target == null)
        {
            return;
        }

        if (target != TargetCharacter)
        {
            return;
        }

        // Super abilities never spread the polarity.
        if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Super)
        {
            return;
        }

        if(effect.SourceCharacter == null)
        {
            return;
        }

        // Same-team hits are ignored, so allies are not polarized.
        if(effect.SourceCharacter.TeamId == target.TeamId)
        {
            return;
        }

        targets.Add(effect.SourceCharacter);
    }

    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Type != Data.Type)
        {
            return;
        }

        if (model.Target != Data.Target)
        {
            return;
        }

        // Any same-type effect on this target replaces this one, which is how a later application
        // can change its polarity.
        TargetCharacter.RemoveEffect(this);
    }

    private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        if (TargetCharacter != character)
        {
            return;
        }

        TargetCharacter.RemoveEffect(this);
    }

    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        if (TargetCharacter != character)
        {
            return;
        }

        LoadFX();
    }

    /// <summary>
    /// Runs after any ability animation completes, so the hits gathered during that ability are
    /// handled in one pass.
    /// </summary>
    private void OnAbilityAnimationComplete(BattleAbility ability)
    {
        if(targets == null)
        {
            return;
        }

        if(targets.Count == 0)
        {
            return;
        }

        foreach(CharacterManager target in targets)
        {
            if(target == null)
            {
                continue;
            }

            // The icon follows the same Stacks test as LoadFX, so the copied effect keeps this
            // instance's polarity.
            target.ApplyEffect(null, EffectTypes.Polarize, Data.NameId, Data.Stacks, Data.Potency, false, false, true, Data.Stacks == 1 ? "iS50" : "iS61");
        }

        // Cleared so the same attackers are not polarized again on the next animation.
        targets.Clear();
    }

    private void LoadFX()
    {
        if (TargetCharacter == null)
        {
            return;
        }

        if (TargetCharacter.GetWorldObject() == null)
        {
            return;
        }

        if (fx != null)
        {
            return;
        }

        if (Stacks == 1)
        {
            fx = BattleManager.LoadFX("Polarize_Neg", TargetCharacter.GetWorldObject(), "b_Origin");

            // The opposite swap is removed first so only one polarity shader is set; Remove clears
            // both because either may be active.
            CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.Polarize_Pos);
            CharacterShaderSwap.Set(TargetCharacter, ShaderSwapTypes.Polarize_Neg);
        }
        else
        {
            fx = BattleManager.LoadFX("Polarize_Pos", TargetCharacter.GetWorldObject(), "b_Origin");

            CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.Polarize_Neg);
            CharacterShaderSwap.Set(TargetCharacter, ShaderSwapTypes.Polarize_Pos);
        }
    }
}
