/*
 * Swaps health ratios between the caster and each target. ExecuteLogic sets each side's HealthMod
 * so its health matches the other's ratio, and OnVisualImpact later raises the health-modified
 * events and floating text so the change appears at impact. The targets list links the two steps:
 * ExecuteLogic adds an entry, the matching impact removes it, and a target still listed is not
 * converted again.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class BattleAbilityEffect_Convert : BattleAbilityEffect
{
    // Sometimes this logic happens too fast.  When AOE's are used, the effect is handled for each target,
    // and before it's completed the next one comes in...so effectors can actually mess this up
    private List<CharacterManager> targets = new List<CharacterManager>();

    public BattleAbilityEffect_Convert ()
    {

    }

    public override void Init( BattleAbility ability, AbilityEffect abilityEffect )
    {
        base.Init (ability, abilityEffect);
        targets.Clear ();
        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove ();
        targets.Clear ();
        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic ( CharacterManager target )
    {
        base.ExecuteLogic (target);

        if( targets.Contains( target ) )
        {
            return;
        }

        if ( SourceCharacter == null )
        {
            return;
        }

        // Both ratios are captured before either HealthMod is written, so the swap uses the values
        // from before the conversion.
        float targetRatio = target.CachedCharacter.CurrentHealthRatio;
        float sourceRatio = SourceCharacter.CachedCharacter.CurrentHealthRatio;

        // HealthMod becomes the new value minus Health; e.g. a target ratio of 0.25 and a source
        // Health of 200 give FloorToInt(50) - 200 = -150.
        SourceCharacter.CachedCharacter.HealthMod = Mathf.FloorToInt( ( targetRatio * SourceCharacter.CachedCharacter.Health ) ) - SourceCharacter.CachedCharacter.Health;
        target.CachedCharacter.HealthMod = Mathf.FloorToInt( ( sourceRatio * target.CachedCharacter.Health ) ) - target.CachedCharacter.Health;

        // Added only after a successful conversion, so a null SourceCharacter leaves the target
        // unlisted and its impact shows no text.
        targets.Add( target );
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

        // The caster's events fire on every impact of this ability, including impacts on targets
        // that are not listed.
        if( SourceCharacter != null )
        {
            BattleEvents.CharacterHealthModified( SourceCharacter );
            BattleEvents.VisualHealthModified( SourceCharacter );
        }

        if( !targets.Contains( target ) )
        {
            return;
        }
        // Removing the entry lets a later cast convert the same target again.
        targets.Remove( target );

        if ( target == null )
        {
            return;
        }

        BattleEvents.CharacterHealthModified( target );
        BattleEvents.VisualHealthModified( target );
        BattleHUD.ShowFloatingText( target, Localization.GetString( 4820 ), QueuedTextTriggers.Immediate );
    }
}
