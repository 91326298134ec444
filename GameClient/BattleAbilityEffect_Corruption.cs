/*
 * Adds BasePotency times Multiplier, floored, to the caster's Power each time its logic runs. It
 * also calls Activate at each outgoing round start that matches its own TeamId.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_Corruption : BattleAbilityEffect
{
    public BattleAbilityEffect_Corruption ()
    {

    }

    public override void Init( BattleAbility ability, AbilityEffect abilityEffect )
    {
        base.Init (ability, abilityEffect);

        BattleEvents.OnRoundStartOut += OnRoundStartOut;
    }

    public override void Remove()
    {
        base.Remove ();

        BattleEvents.OnRoundStartOut -= OnRoundStartOut;
    }

    public override void ExecuteLogic ( CharacterManager target )
    {
        base.ExecuteLogic (target);

        if ( SourceCharacter == null )
        {
            return;
        }

        // Adds to Power rather than setting it, so repeated runs accumulate; e.g. BasePotency 3
        // and Multiplier 1.5 add FloorToInt(4.5) = 4 each time.
        SourceCharacter.CachedCharacter.Power += Mathf.FloorToInt( BasePotency * Multiplier );
    }

    private void OnRoundStartOut ( int accountRefId )
    {
        if ( SourceCharacter == null )
        {
            return;
        }

        // The outgoing team is the one that corruption should trigger
        // due to its positioning in the effect listener order.
        if( accountRefId != TeamId )
        {
            return;
        }

        // ExecuteLogic above never reads its target, so no target is passed.
        Activate(null, true, false);
    }
}
