/*
 * Counters when its owner is damaged by an enemy character's non-Dot effect. OnDamageApplied
 * stores the attacker and calls Activate. At the next ability animation completion, if
 * ExecuteLogic has set happened, the attacker takes all its Bleed damage at once and then loses
 * every Bleed effect.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_CounterCleansePoison : BattleAbilityEffect
{
    /// <summary>
    /// Latest enemy that hit the owner, carried from OnDamageApplied to OnAbilityAnimationComplete.
    /// </summary>
    private CharacterManager damageSource;

    public BattleAbilityEffect_CounterCleansePoison ()
    {

    }

    public override void Init( BattleAbility ability, AbilityEffect abilityEffect )
    {
        base.Init (ability, abilityEffect);

        damageSource = null;

        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove()
    {
        base.Remove ();
        damageSource = null;

        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    public override void ExecuteLogic ( CharacterManager target )
    {
        base.ExecuteLogic (target);
        happened = true;
    }

    /// <summary>
    /// Neither amount nor damageType is checked, so a qualifying hit of any amount triggers the
    /// counter.
    /// </summary>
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

        damageSource = effect.SourceCharacter;

        Activate(null, true, false);
    }

    /// <summary>
    /// Not filtered by ability, so the first animation completion after happened is set handles the
    /// counter.
    /// </summary>
    private void OnAbilityAnimationComplete( BattleAbility ability )
    {
        if( !happened )
        {
            return;
        }
        happened = false;

        if ( damageSource == null )
        {
            return;
        }

        // Sums Potency times Stacks from each Bleed effect's data; e.g. two Bleeds with Potency 5
        // and 2 stacks total 20, while no Bleed gives 0.
        float totalDOT = 0;
        foreach( StatusEffect se in damageSource.ActiveEffects )
        {
            if (se.Data.Type != EffectTypes.Bleed)
            {
                continue;
            }

            totalDOT += se.Data.Potency * se.Data.Stacks;
        }

        // Dealt immediately and before the Bleeds are removed; a total of 0 is still passed on.
        damageSource.ApplyDamage( this, totalDOT, QueuedTextTriggers.Immediate, false, "voidscales" );

        damageSource.RemoveAllEffectsByType( EffectTypes.Bleed );
    }
}
