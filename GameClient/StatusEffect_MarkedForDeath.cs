/*
 * Marked for death status effect: a countdown in Stacks that, on reaching zero at a round end,
 * deals the target damage equal to its current health and plays a kill fx at its starting spot. A
 * marker fx sits at the same spot while the mark lasts and is restored after battle start,
 * activation and every ability animation. The mark is removed when the countdown ends or the
 * target is defeated, and Remove destroys the marker.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_MarkedForDeath : StatusEffect
{
    public override void Init()
    {
        base.Init();

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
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
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;

        if (fx != null)
        {
            GameObject.Destroy(fx);
        }
    }

    protected override string IconId()
    {
        return "iS51";
    }

    private void OnBattleStartIn()
    {
        if (!Data.HasActivated)
        {
            return;
        }

        LoadFX();
    }

    private void OnRoundEndIn(int activeTeamId)
    {
        // Stacks drops on every round end before any check, so 2 stacks trigger on the second
        // round end.
        Stacks--;

        if (Stacks > 0)
        {
            return;
        }

        if (TargetCharacter == null)
        {
            return;
        }

        if (!TargetCharacter.CachedCharacter.IsDead)
        {
            // Stays null when the source is missing or has no ability effect of type
            // KilledByStatusEffect; the damage is then applied with no effect attached.
            BattleAbilityEffect fxEffect = null;

            if (SourceCharacter != null)
            {
                foreach (BattleAbility ability in SourceCharacter.ActiveAbilities)
                {
                    foreach (BattleAbilityEffect effect in ability.BattleAbilityEffects)
                    {
                        if (effect.EffectType == EffectTypes.KilledByStatusEffect)
                        {
                            fxEffect = effect;
                            break;
                        }
                    }

                    if (fxEffect != null)
                    {
                        break;
                    }
                }
            }

            // Damage equal to CurrentHealth, e.g. 340 for a target at 340 health.
            TargetCharacter.ApplyDamage(fxEffect, TargetCharacter.CachedCharacter.CurrentHealth, QueuedTextTriggers.Immediate, true, string.Empty);
            // The kill fx is not stored in fx, so Remove does not destroy it.
            BattleManager.LoadFX("MarkedForDeath_Kill", null, "", TargetCharacter.StartingPosition + (Vector3.up * 0.1f));
        }

        if (TargetCharacter == null)
        {
            return;
        }

        TargetCharacter.RemoveEffect(this);
    }

    private void OnAbilityAnimationComplete(BattleAbility ability)
    {
        // Any ability animation finishing restores the marker if it is gone; the fx check in
        // LoadFX prevents duplicates.
        LoadFX();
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

        // A new mark with more stacks than this one's remaining count is cancelled; with equal or
        // fewer, e.g. 2 against 2, this instance is removed and the new one takes over.
        if(model.Stacks > Stacks)
        {
            cancelApplication = true;
            return;
        }

        if (TargetCharacter == null)
        {
            return;
        }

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

    private void LoadFX()
    {
        if (fx != null)
        {
            return;
        }

        if (TargetCharacter == null)
        {
            return;
        }

        if (TargetCharacter.GetWorldObject() == null)
        {
            return;
        }

        // Placed unparented at the starting position raised 0.1 units, yet still skipped when the
        // character has no world object.
        fx = BattleManager.LoadFX("MarkedForDeath_Target", null, "", TargetCharacter.StartingPosition + (Vector3.up * 0.1f));
    }
}
