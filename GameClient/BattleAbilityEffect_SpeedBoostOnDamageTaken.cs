/*
 * Gives the source a speed boost after it takes damage. Each damage event on the source calls
 * Activate. ExecuteLogic only sets the happened flag. The next visual impact or ability animation
 * completion, from any ability, clears the flag and applies Speed_Dexterity_AttributeBoost with
 * BaseValue stacks.
 */
using UnityEngine;

public class BattleAbilityEffect_SpeedBoostOnDamageTaken : BattleAbilityEffect {
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(ability, abilityEffect);

        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnVisualImpact += OnVisualImpact;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove() {
        base.Remove();

        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    public override void ExecuteLogic(CharacterManager target) {
        base.ExecuteLogic(target);

        // Only marks that a boost is due; the boost is applied later by the impact or animation
        // handlers.
        this.happened = true;
    }
    
    void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount) {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != target)
            return;

        Debug.LogFormat("Damage Applied: [{0}]", amount);

        // Several hits before the boost is applied still set the same boolean flag, so they yield
        // one boost.
        Activate(null, true, false);
    }

    void OnVisualImpact(BattleAbility ability, CharacterManager target) {
        if (!this.happened)
            return;

        // The flag is cleared before the null check, so a pending boost is dropped if the source
        // is gone.
        this.happened = false;

        if (SourceCharacter == null)
            return;

        SourceCharacter.ApplyEffect(
                    this,
                    TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Speed_Dexterity_AttributeBoost, //StatusEffect
                    5116, //UI Icon
                    (int)this.BaseValue, //Stacks
                    0, //Height
                    false, true, true, string.Empty, string.Empty);
    }

    /// <summary>
    /// Whichever of the two events comes first applies the boost; the other then finds the flag
    /// cleared and does nothing.
    /// </summary>
    void OnAbilityAnimationComplete(BattleAbility ability) {
        if (!this.happened)
            return;

        this.happened = false;

        if (SourceCharacter == null)
            return;

        SourceCharacter.ApplyEffect(
                    this,
                    TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Speed_Dexterity_AttributeBoost, //StatusEffect
                    5116, //UI Icon
                    (int)this.BaseValue, //Stacks
                    0, //Height
                    false, true, true, string.Empty, string.Empty);
    }
}
