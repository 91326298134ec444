/// <summary>
/// This effect restores x% of the Damage dealt by the character to itself
/// </summary>
public class BattleAbilityEffect_HealBasedOnDamage : BattleAbilityEffect
{
    /// <summary>
    /// Holds the heal worked out by the latest qualifying damage event; each such event overwrites
    /// it before Activate is called.
    /// </summary>
    float amountToHeal;
    
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);
        BattleEvents.OnDamageApplied += OnDamageApplied;
    }

    public override void Remove()
    {
        base.Remove();
        BattleEvents.OnDamageApplied -= OnDamageApplied;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);
        // With no target nothing is healed, and amountToHeal keeps its last value.
        if (target == null)
            return;

        target.ApplyHeal(this, amountToHeal);
    }

    void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (effect == null)
            return;

        if (effect.SourceAbility == null)
            return;

        // Self damage should make no healing, no matter what.
        if (effect.SourceAbility.Type == TorlaNex.MightAndMayhem.Client.Models.AbilityTypes.Self)
            return;

        if (SourceCharacter == null)
            return;

        // Only damage dealt through the owner's own effects counts, whoever received it.
        if (SourceCharacter != effect.SourceCharacter)
            return;

        // For example, 40 damage with a Multiplier of 0.25 stores a heal of 10.
        amountToHeal = amount * Multiplier;
        Activate(null);
    }
}
