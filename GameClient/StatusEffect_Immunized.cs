/*
 * Protects its target from negative effects. On activation it strips every negative, dispellable
 * effect. While attached, it cancels any incoming negative effect aimed at the same target. Its
 * Stacks count down by one per round end, and it is removed at zero, when the target is defeated,
 * or through Remove at battle end. A persistent FX and the Immunized shader are applied through
 * LoadFX on activation, at battle start once activated, and when the target's character loads.
 * Remove tears both down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Immunized : StatusEffect
{
    public StatusEffect_Immunized()
    {
    }

    public override void Init()
    {
        base.Init();
        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnBattleEndIn += OnBattleEndIn;
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    public override void Activate()
    {
        base.Activate();  
        // LoadFX does its own null checks. The one-shot Immunize_Begin FX is not stored in fx, so
        // Remove does not destroy it.
        LoadFX();
        if (TargetCharacter == null)
            return;
        BattleManager.LoadFX("Immunize_Begin", TargetCharacter.GetWorldObject(), "b_Origin", string.Empty);
        // ToList iterates a copy, so removals do not touch the sequence being enumerated.
        foreach (StatusEffect effect in TargetCharacter.ActiveEffects.ToList())
        {
            if (effect.Data.IsNegative == false)
                continue;
            if (effect.Data.IsDispellable == false)
                continue;
            TargetCharacter.RemoveEffect(effect);
        }
    }

    public override void Remove()
    {
        base.Remove();
        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnBattleEndIn -= OnBattleEndIn;
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        if (fx != null)
        {
            UnityEngine.Object.Destroy(fx);
        }
        CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.Immunized);
    }

    protected override string IconId()
    {
        return "iS40";
    }

    private void OnBattleStartIn()
    {
        if (Data.HasActivated == false)
            return;

        LoadFX();
    }

    private void OnBattleEndIn()
    {
        Remove();
    }

    private void OnRoundEndIn(int activeTeamId)
    {
        Stacks--;
        if (Stacks > 0)
            return;
        if (TargetCharacter == null)
            return;
        TargetCharacter.RemoveEffect(this);
    }

    private void OnStatusEffectAdded(
        BattleStatusEffectModel model,
        ref bool cancelApplication)
    {
        if (model.Target != Data.Target)
            return;
        if (model.IsNegative == false)
            return;

        // Every negative effect aimed at this target is cancelled, whatever its type. Only a copy
        // of this same type also raises the stack count to the larger value.
        cancelApplication = true;

        if (model.Type != Data.Type)
            return;

        Stacks = Math.Max(model.Stacks, Stacks);
    }

    private void OnCharacterDefeated(
        CharacterManager character,
        BattleAbilityEffect source)
    {
        if (TargetCharacter == null)
            return;
        if (TargetCharacter != character)
            return;
        TargetCharacter.RemoveEffect(this);
    }

    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null)
            return;

        if (TargetCharacter != character)
            return;

        LoadFX();
    }

    private void LoadFX()
    {
        if (TargetCharacter == null)
            return;
        if (TargetCharacter.GetWorldObject() == null)
            return;

        // The fx guard keeps repeated load events from stacking duplicate FX or shader swaps.
        if (fx != null)
            return;

        fx = BattleManager.LoadFX("Immunize", TargetCharacter.GetWorldObject(), "b_Spine_01", string.Empty);
        CharacterShaderSwap.Set(TargetCharacter, ShaderSwapTypes.Immunized);
    }
}
