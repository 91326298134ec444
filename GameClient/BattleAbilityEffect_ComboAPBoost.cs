/*
 * Lowers the AP cost of its own ability by the total MarkCombo stacks on the caster, then removes
 * those stacks once that ability's animation completes. Init subscribes both handlers and Remove
 * unsubscribes them, so Remove must run before the instance is dropped or BattleEvents keeps
 * calling it.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ComboAPBoost : BattleAbilityEffect
{
    public BattleAbilityEffect_ComboAPBoost ()
    {

    }

    public override void Init( BattleAbility ability, AbilityEffect abilityEffect )
    {
        base.Init (ability, abilityEffect);

        BattleEvents.OnAbilityCostCheck_Modify += OnAbilityCostCheck_Modify;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove()
    {
        base.Remove ();

        BattleEvents.OnAbilityCostCheck_Modify -= OnAbilityCostCheck_Modify;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    /// <summary>
    /// Adjusts the cost passed by reference; other abilities and missing casters leave it
    /// untouched.
    /// </summary>
    private void OnAbilityCostCheck_Modify( BattleAbility ability, ref int value )
    {
        if( ability == null )
        {
            return;
        }

        // We only want the cost reduction to show up during the selection period
        if( ability != SourceAbility )
        {
            return;
        }

        if( SourceCharacter == null )
        {
            return;
        }

        // Sums Stacks across every MarkCombo effect and subtracts the total; e.g. effects with 1
        // and 2 stacks turn a cost of 6 into 3, and the result is not clamped at zero.
        int stacks = 0;
        foreach( StatusEffect se in SourceCharacter.ActiveEffects )
        {
            if( se.Data.Type == EffectTypes.MarkCombo )
            {
                stacks += se.Stacks;
            }
        }

        if( stacks > 0 )
        {
            value -= stacks;
        }
    }

    /// <summary>
    /// Runs after the ability has played, so the stacks that paid for the discount are spent;
    /// completion of any other ability leaves them in place.
    /// </summary>
    private void OnAbilityAnimationComplete( BattleAbility ability )
    {
        if ( SourceAbility == null )
        {
            return;
        }

        if ( SourceAbility != ability )
        {
            return;
        }

        if ( SourceCharacter == null )
        {
            return;
        }

        SourceCharacter.RemoveAllEffectsByType( EffectTypes.MarkCombo );
    }
}
