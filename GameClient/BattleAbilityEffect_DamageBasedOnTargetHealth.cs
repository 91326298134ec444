/*
 * Damages a target in proportion to its missing health, so a target at full health takes none.
 */
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_DamageBasedOnTargetHealth : BattleAbilityEffect
{
    public BattleAbilityEffect_DamageBasedOnTargetHealth ()
    {

    }

    public override void ExecuteLogic ( CharacterManager target )
    {
        base.ExecuteLogic (target);

        if ( target == null )
        {
            return;
        }

        // E.g. Potency 100 against a target at 0.3 health ratio deals 100 × 0.7 = 70, shown at
        // visual impact.
        target.ApplyDamage ( this, ( Potency * ( 1 - target.CachedCharacter.CurrentHealthRatio ) ), QueuedTextTriggers.OnVisualImpact, false, string.Empty );
    }
}
