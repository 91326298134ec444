/*
 * Magnetism status effect: while active, damage dealt by the affected character is multiplied by
 * Potency + 1. Any new effect of the same type on the same target removes this instance regardless
 * of source or strength, so this instance gives way to the newer one. It also ends when the
 * character is defeated or reloaded, and has no round countdown or visuals of its own.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Magnetism : StatusEffect
{
    public override void Init()
    {
        base.Init();

        BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
    }

    protected override string IconId()
    {
        return "iS48";
    }

    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
    {
        if (effect == null)
        {
            return;
        }

        if (TargetCharacter == null)
        {
            return;
        }

        // Only outgoing damage is boosted; unlike Ionize, damage this character receives is left
        // alone.
        if (TargetCharacter != effect.SourceCharacter)
        {
            return;
        }

        // Example: Potency 1 doubles 80 damage to 160.
        damage = (damage * (Potency + 1));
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

        // cancelApplication is left false, so the incoming model is not blocked.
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

        // A character reload ends the effect instead of rebuilding anything for it.
        TargetCharacter.RemoveEffect(this);
    }
}
