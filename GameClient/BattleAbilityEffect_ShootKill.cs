/// <summary>
/// Raises its ability's cost-check value to 100 unless the source holds a Charge_Kill effect that
/// was not added this turn. When that ability completes, every Charge_Kill effect is removed from
/// the source, whether the ability succeeded or not.
/// </summary>
public class BattleAbilityEffect_ShootKill : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityCostCheck_Set += OnAbilityCostCheck_Set;
        BattleEvents.OnAbilityComplete += OnAbilityComplete;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityCostCheck_Set -= OnAbilityCostCheck_Set;
        BattleEvents.OnAbilityComplete -= OnAbilityComplete;
    }

    void OnAbilityCostCheck_Set(BattleAbility ability, ref int value) {
        if (ability == null)
            return;

        if (ability != this.SourceAbility)
            return;

        if (SourceCharacter == null)
            return;

        // Becomes true if at least one active effect carries a StatusEffect_ChargeKill component
        // that was not added this turn.
        bool set = false;
        if (SourceCharacter.CachedCharacter.HasStatusEffect(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Charge_Kill)) {
            foreach(StatusEffect effect in SourceCharacter.ActiveEffects) {
                // Effects without the component return null and are skipped.
                StatusEffect_ChargeKill chargeEffect = effect.GetComponent<StatusEffect_ChargeKill>();

                if (chargeEffect == null)
                    continue;

                if (chargeEffect.addedThisTurn)
                    continue;

                set = true;
            }
        }

        // A charge from an earlier turn leaves the value as it was.
        if (set)
            return;

        // The ref value is overwritten, replacing what earlier handlers set.
        value = 100;
    }

    void OnAbilityComplete(BattleAbility ability, CharacterManager target, bool success) {
        if (ability == null)
            return;

        if (this.SourceAbility != ability)
            return;

        if (SourceCharacter == null)
            return;

        // Runs on success and on failure alike, so the charge is always used up.
        SourceCharacter.RemoveAllEffectsByType(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Charge_Kill);
    }
}
