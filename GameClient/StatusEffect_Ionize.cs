/*
 * Ionize status effect: while it lasts, damage dealt or taken by the affected character is
 * multiplied by Potency + 1. The character also gets an attached fx and an Ionize shader swap.
 * Init subscribes six battle events, and Remove unsubscribes the same six, destroys the fx and
 * drops the shader swap. The duration counts down in Stacks at each round end. A reapplication
 * from the same source and ability either merges into this instance or replaces it, depending on
 * Potency.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Ionize : StatusEffect
{
    public override void Init()
    {
        base.Init();

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    public override void Activate()
    {
        base.Activate();

        // LoadFX returns early when fx already exists, so calling it here and again from battle
        // start or character load never stacks visuals.
        LoadFX();
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;

        if (fx != null)
        {
            GameObject.Destroy(fx);
        }

        CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.Ionize);
    }

    protected override string IconId()
    {
        return "iS50";
    }

    private void OnBattleStartIn()
    {
        // Visuals are only restored for effects that were activated before; an effect still
        // waiting to activate stays invisible.
        if (!Data.HasActivated)
        {
            return;
        }

        LoadFX();
    }

    private void OnRoundEndIn(int AccountRefID)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        // Runs on every round end whatever the AccountRefID, so an effect applied with 3 stacks is
        // removed at the third round end.
        Stacks--;

        if(Stacks > 0)
        {
            return;
        }

        TargetCharacter.RemoveEffect(this);
    }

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

        // Applies both to damage this character deals and to damage it receives.
        if(TargetCharacter != effect.SourceCharacter && TargetCharacter != target)
        {
            return;
        }

        // Example: Potency 0.5 turns 100 damage into 150; Potency 0 leaves it unchanged.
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

        if (model.Source != Data.Source)
        {
            return;
        }

        if (model.SourceAbility != Data.SourceAbility)
        {
            return;
        }

        // Increase Stacks
        this.Stacks = Math.Max(model.Stacks, Stacks);
        // Writing the merged count back into the incoming model means a replacement instance
        // starts with it; e.g. existing 2 and incoming 3 both end at 3, so a refresh never
        // shortens the remaining rounds.
        model.Stacks = Stacks;

        // Override Effect
        if (model.Potency > Potency)
        {
            // On this path the instance is removed and the new one is applied with the merged
            // stacks.
            TargetCharacter.RemoveEffect(this);
        }
        // Cancel Application
        else
        {
            // Equal or lower Potency keeps this instance, now holding the merged stack count, and
            // the new application is dropped.
            cancelApplication = true;
        }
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

        Debug.Log("Setting character to be ionized");
        fx = BattleManager.LoadFX("Ionize", TargetCharacter.GetWorldObject(), "b_Spine_01");

        // The shader swap is set together with the fx, and Remove clears it together with
        // destroying the fx.
        CharacterShaderSwap.Set(TargetCharacter, ShaderSwapTypes.Ionize);
    }
}
