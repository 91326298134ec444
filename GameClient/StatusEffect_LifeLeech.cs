/*
 * Life leech status effect: at each round end it passes Potency as damage to the affected
 * character and as healing to the character that applied it, then counts Stacks down and removes
 * itself at zero. It ends early when the source is missing or dead, or when the target is
 * defeated. Same-source reapplications are merged by stack count and Potency.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_LifeLeech : StatusEffect
{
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
        return "iS45";
    }

    private void OnRoundEndIn(int AccountRefID)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        // Checked before draining, so no damage is dealt once there is nobody to heal.
        if(SourceCharacter == null || SourceCharacter.CachedCharacter.IsDead)
        {
            TargetCharacter.RemoveEffect(this);
            return;
        }

        TargetCharacter.ApplyDamage(null, Potency, QueuedTextTriggers.Immediate, true, "lifeleech");

        SourceCharacter.ApplyHeal(null, Potency, QueuedTextTriggers.Immediate, true, "lifeleech");

        // Example: Potency 10 and 3 stacks pass 10 damage and 10 healing at each of three round
        // ends before removal.
        Stacks--;

        if (Stacks > 0)
        {
            return;
        }

        TargetCharacter.RemoveEffect(this);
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
        // Same merge as Ionize: the incoming model takes the larger stack count, and only a higher
        // Potency replaces this instance; otherwise the application is cancelled.
        model.Stacks = Stacks;

        // Override Effect
        if (model.Potency > Potency)
        {
            TargetCharacter.RemoveEffect(this);
        }
        // Cancel Application
        else
        {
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
}
