/*
 * Gives its target a chance at each round end to strip every negative, dispellable effect, and
 * counts its own Stacks down as rounds pass. Init and Remove add and drop the same three
 * BattleEvents handlers. The effect removes itself when its stacks run out, when its target is
 * defeated, or when a stronger matching copy arrives.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.AppUtilities;

public class StatusEffect_CleanseOverTime : StatusEffect
{
    public StatusEffect_CleanseOverTime()
    {
    }

    public override void Init()
    {
        base.Init();
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
    }

    public override void Remove()
    {
        base.Remove();
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
    }

    protected override string IconId()
    {
        return "iS74";
    }

    private void OnRoundEndIn(int AccountRefID)
    {
        if (TargetCharacter == null)
            return;

        // Potency is the success threshold. With Potency 0.4, a roll of 0.25 cleanses and a roll
        // of 0.6 does not.
        float roll = BattleManager.Instance.GetRandomFloat();
        Debug.LogFormat("Executing cleanse chance: Potency [{0}] Rand [{1}]", Potency, roll);
        if (roll < Potency)
        {
            Debug.LogFormat("Success!");

            // Matches are gathered first and removed in a second loop, so no removal happens while
            // ActiveEffects is being enumerated.
            List<StatusEffect> negativeStatusEffects = new List<StatusEffect>();
            foreach (StatusEffect statusEffect in TargetCharacter.ActiveEffects)
            {
                if (statusEffect.Data.IsNegative
                    && statusEffect.Data.IsDispellable)
                {
                    negativeStatusEffects.Add(statusEffect);
                }
            }

            foreach (StatusEffect statusEffect in negativeStatusEffects)
            {
                TargetCharacter.RemoveEffect(statusEffect);
            }

            BattleHUD.ShowFloatingText(TargetCharacter, Localization.GetString(4818), QueuedTextTriggers.Immediate);
        }

        // The countdown runs whether or not the roll succeeded. Starting at 3 Stacks, the effect
        // is removed at the end of the third round.
        Stacks--;
        if (Stacks > 0)
            return;

        TargetCharacter.RemoveEffect(this);
    }

    /// <summary>
    /// A copy matches only when type, target, source and source ability all agree. The larger stack
    /// count is kept and written back to the model. A copy with higher Potency replaces this one;
    /// an equal or weaker one is cancelled.
    /// </summary>
    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Type != Data.Type)
            return;
        if (model.Target != Data.Target)
            return;
        if (model.Source != Data.Source)
            return;
        if (model.SourceAbility != Data.SourceAbility)
            return;
        Stacks = Math.Max(model.Stacks, Stacks);
        model.Stacks = Stacks;
        if (model.Potency > Potency)
        {
            TargetCharacter.RemoveEffect(this);
            return;
        }

        cancelApplication = true;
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
}
