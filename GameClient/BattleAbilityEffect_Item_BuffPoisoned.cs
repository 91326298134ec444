/*
 * Each time the owner takes damage of type "poison", Activate is called, and ExecuteLogic gives
 * the owner a PowerBoost worth a quarter of its current Power.
 */
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// This effect boosts the character's power whenever it takes Poison damage.
/// </summary>
public class BattleAbilityEffect_Item_BuffPoisoned : BattleAbilityEffect
{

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

        if (SourceCharacter == null)
            return;

        // Power 80 gives a boost value of 20, based on Power at the moment of the hit.
        SourceCharacter.ApplyEffect(this, EffectTypes.PowerBoost, 5106, 1, SourceCharacter.CachedCharacter.Power * 0.25f, false, true, true);
    }

    void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != target)
            return;

        // The string comparison is exact and case-sensitive, so only "poison" matches.
        if (damageType != "poison")
            return;

        Activate(null);
    }
}
