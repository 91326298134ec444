/*
 * Grants the caster one MarkCombo stack when its ability visually hits a target that took positive
 * damage in an earlier turn of the current round. Damage is first recorded in targetsDamagedTemp
 * and moved into targetsDamaged only at the next turn start, so damage from the current turn,
 * including this ability's own, does not count yet. Both lists reset at round start. ExecuteLogic
 * only sets happened, and OnVisualImpact performs the grant.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ComboIfTargetTakenDamage : BattleAbilityEffect
{
    /// <summary>
    /// Targets damaged in turns that have already started and passed this round; checked by
    /// OnVisualImpact.
    /// </summary>
    private List<CharacterManager> targetsDamaged = new List<CharacterManager>();
    /// <summary>
    /// Targets damaged since the last turn start, held back so current-turn damage cannot satisfy
    /// the condition.
    /// </summary>
    private List<CharacterManager> targetsDamagedTemp = new List<CharacterManager>();

    public BattleAbilityEffect_ComboIfTargetTakenDamage ()
    {

    }

    public override void Init( BattleAbility ability, AbilityEffect abilityEffect )
    {
        base.Init (ability, abilityEffect);
        targetsDamaged.Clear();
        targetsDamagedTemp.Clear();

        BattleEvents.OnRoundStartIn += OnRoundStartIn;
        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnVisualImpact += OnVisualImpact;
        BattleEvents.OnTurnStartIn += OnTurnStartIn;
    }

    public override void Remove()
    {
        base.Remove ();
        targetsDamaged.Clear();
        targetsDamagedTemp.Clear();

        BattleEvents.OnRoundStartIn -= OnRoundStartIn;
        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
        BattleEvents.OnTurnStartIn -= OnTurnStartIn;
    }

    // We just flag that the ability can proc
    public override void ExecuteLogic ( CharacterManager target )
    {
        base.ExecuteLogic(target);
        happened = true;
    }

    /// <summary>
    /// accountId is ignored, so any team's round start wipes both lists.
    /// </summary>
    private void OnRoundStartIn( int accountId )
    {
        targetsDamaged.Clear();
        targetsDamagedTemp.Clear();
    }

    /// <summary>
    /// Damage from any effect on either team counts; amounts of zero or less are ignored, and a
    /// character hit twice is stored once.
    /// </summary>
    private void OnDamageApplied( BattleAbilityEffect effect, CharacterManager target, string source, float amount )
    {
        if ( target == null )
        {
            return;
        }

        if( amount <= 0 )
        {
            return;
        }

        if( targetsDamagedTemp.Contains( target ) )
        {
            return;
        }

        targetsDamagedTemp.Add( target );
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

        if( !happened )
        {
            return;
        }

        // Note: In a 2v2 aoe, only one target will take damage, apply the effect if that target is the proper one
        if( !targetsDamaged.Contains( target ) )
        {
            return;
        }

        // Runs once per qualifying impact event, so two previously damaged targets hit by one AOE
        // grant two stacks.
        SourceCharacter.ApplyEffect( this, EffectTypes.MarkCombo, 5101, 1, 0f, false, true, true, string.Empty, string.Empty );
        BattleHUD.ShowFloatingText( SourceCharacter, Localization.GetString( 4819 ), QueuedTextTriggers.Immediate );
    }

    /// <summary>
    /// Moves this turn's damaged targets into targetsDamaged without duplicates, then empties the
    /// temp list for the new turn.
    /// </summary>
    private void OnTurnStartIn()
    {
        if( targetsDamagedTemp != null && targetsDamagedTemp.Count > 0 )
        {
            foreach( CharacterManager cm in targetsDamagedTemp )
            {
                if( !targetsDamaged.Contains( cm ) )
                {
                    targetsDamaged.Add( cm );
                }
            }
        }

        targetsDamagedTemp.Clear();
    }
}
