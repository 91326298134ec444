/*
 * Heals its owner in proportion to damage taken from an enemy character's non-Dot effect.
 * OnDamageApplied stores amount times Multiplier and calls Activate. At the next ability animation
 * completion, if ExecuteLogic has set happened, the stored amount is healed.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_CounterHeal : BattleAbilityEffect
{
    /// <summary>
    /// Heal amount from the latest qualifying hit; it is replaced rather than summed and is not
    /// reset after healing.
    /// </summary>
    private float damageAmount = 0f;

    public BattleAbilityEffect_CounterHeal ()
    {

    }

    public override void Init( BattleAbility ability, AbilityEffect abilityEffect )
    {
        base.Init (ability, abilityEffect);

        damageAmount = 0f;

        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove()
    {
        base.Remove ();
        damageAmount = 0f;

        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    public override void ExecuteLogic ( CharacterManager target )
    {
        base.ExecuteLogic (target);
        happened = true;
    }

    private void OnDamageApplied( BattleAbilityEffect effect, CharacterManager target, string damageType, float amount )
    {
        // Don't counter if the damage wasn't dealt by a character OR if the
        // effect came from a dot.
        if( effect == null )
        {
            return;
        }

        if( effect.SourceCharacter == null )
        {
            return;
        }

        if( effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Dot )
        {
            return;
        }

        if ( SourceCharacter == null )
        {
            return;
        }

        if ( SourceCharacter != target )
        {
            return;
        }

        // If you hit friendlies with an AOE, that shouldn't count.
        if ( SourceCharacter.TeamId == effect.TeamId )
        {
            return;
        }

        // E.g. a 40-damage hit with Multiplier 0.5 stores 20, and a later hit before completion
        // replaces it.
        damageAmount = amount * Multiplier;

        Activate(null, true, false);
    }

    /// <summary>
    /// Not filtered by ability, so the first animation completion after happened is set applies the
    /// heal.
    /// </summary>
    private void OnAbilityAnimationComplete( BattleAbility ability )
    {
        if( !happened )
        {
            return;
        }
        happened = false;

        if ( SourceCharacter == null )
        {
            return;
        }

        // Skips zero or negative values, such as when no qualifying hit has been recorded since
        // Init.
        if( damageAmount <= 0 )
        {
            return;
        }

        SourceCharacter.ApplyHeal ( this, damageAmount, QueuedTextTriggers.Immediate, false, "voidspore" );
    }
}
