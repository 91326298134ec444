/*
 * Deals Potency damage per MarkCombo stack to each target of its ability, may paralyze those
 * targets at visual impact, and removes the caster's MarkCombo stacks when the animation
 * completes. ExecuteLogic fills the shared targets list and OnVisualImpact reads and then empties
 * it. The happened flag set in ExecuteLogic gates the stack removal. Because removal waits for
 * animation completion, the stacks still exist when the impact check counts them.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ComboDamage : BattleAbilityEffect
{
    /// <summary>
    /// Characters already handled in the current cast; blocks repeat damage from multi-hit or AOE
    /// calls and is emptied at visual impact.
    /// </summary>
    private List<CharacterManager> targets = new List<CharacterManager>();

    public BattleAbilityEffect_ComboDamage ()
    {

    }

    public override void Init( BattleAbility ability, AbilityEffect abilityEffect )
    {
        base.Init (ability, abilityEffect);
        // Clearing here discards targets left over from an earlier use of this instance.
        targets.Clear();

        BattleEvents.OnVisualImpact += OnVisualImpact;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove()
    {
        base.Remove ();
        targets.Clear();

        BattleEvents.OnVisualImpact -= OnVisualImpact;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    public override void ExecuteLogic ( CharacterManager target )
    {
        base.ExecuteLogic (target);

        // This can be called multiple times during aoes and multi hit abilities.
        if( targets.Contains( target ) )
        {
            return;
        }

        targets.Add( target );

        // Stacks are only read here, not consumed; e.g. Potency 10 with 3 stacks deals 30, and 0
        // stacks deals nothing.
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
            target.ApplyDamage ( this, ( Potency * stacks ), QueuedTextTriggers.OnVisualImpact, false, string.Empty );
        }
        // Set even when no damage was dealt, so the stacks are still cleared at animation
        // completion.
        happened = true;
    }

    private void OnVisualImpact( BattleAbility ability, CharacterManager target )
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

        if ( targets.Count == 0 )
        {
            return;
        }

        // Recounted rather than reused from ExecuteLogic, so this uses the stack count at impact
        // time.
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
            for (int i = 0; i < targets.Count; i++)
            {
                CharacterManager target2 = targets[i];
                // Each listed target is checked on its own; paralyze needs a stack total of at
                // least 5 and a positive BaseValue, so 4 stacks or a BaseValue of 0 applies
                // nothing.
                if (target2 == null)
                {
                    continue;
                }

                // The first 4 combo stacks stack with AP boost (see BattleAbilityEffect_ComboAPBoost.cs)
                // To account for this, we can't say ">= 1" even though that'd be more readable so
                // this placeholder number exists to handle this case
                if( stacks >= 5 && BaseValue > 0 )
                {
                    // Paralyze
                    target2.ApplyEffect( this, EffectTypes.Paralyze, 5095, 2, 0f, true, true, true, string.Empty, string.Empty );
                }
            }
        }

        // After this, further impacts of the same cast return early on the empty list unless
        // ExecuteLogic adds targets again.
        targets.Clear();
    }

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

        // Without a prior ExecuteLogic the stacks are kept; resetting the flag stops a second
        // completion event from repeating the removal.
        if( !happened )
        {
            return;
        }
        happened = false;

        if ( SourceCharacter == null )
        {
            return;
        }

        SourceCharacter.RemoveAllEffectsByType( EffectTypes.MarkCombo );
    }
}
