/*
 * Raises the AP cost of the target's non-passive abilities by one per stack, up to the charge
 * limit. The effect removes itself after the target completes a non-passive ability. The
 * activation handlers set shouldRemove when the target carries at least one Slow effect, and
 * OnAbilityComplete then destroys the component. Deactivate unsubscribes, lowers each non-passive
 * cost modifier by one without going below zero, and removes the effect from the target.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Cinematic class for implementing Slow (i.S1_28)
/// 
/// Your next non-free action costs 1 AP
/// </summary>
public class StatusEffect_Slow: StatusEffect_Stacked {

    /// <summary>
    /// Written by the activation handlers and read by OnAbilityComplete; it stays false until the
    /// target activates an ability.
    /// </summary>
    private bool shouldRemove = false;

    public override void Init() {
        base.Init();
        Negative = true;
        bm.OnAbilityComplete += OnAbilityComplete;
        bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
    }

    public override void Activate() {
        base.Activate();
        Name = "Slow";
        IncreaseEffect();
    }

    public override void IncreaseEffect() {
        // The check uses the count from the previous call, which starts at 0. The base call then
        // recounts Slow effects on the target, capped at ChargeLimit.
        if (Charges < ChargeLimit) {
            base.IncreaseEffect();
            foreach (BattleAbility ability in Target.ActiveAbilities) {
                if (ability.AbilityRef.AbilityType != AbilityTypes.Passive) {
                    ability.APCostMod++;
                }
            }
        }
    }

    public void OnAbilityActivated(CharacterManager source, BattleAbility ability) {
        if (Target == source) {
            if(Target.NumStatusEffect(EffectTypes.Slow) >= 1) {
                Debug.Log("Found Slow Ability");
                shouldRemove = true;
            }
            else {
                shouldRemove = false;
            }
        }
    }

    public void OnTargetedAbilityActivated(CharacterManager target, CharacterManager source, BattleAbility ability) {
        // Targeted activations are handled like untargeted ones, keyed on the source.
        OnAbilityActivated(source, ability);
    }

    public void OnAbilityComplete(CharacterManager source, BattleAbility ability) {
        if (source == Target && ability.AbilityRef.AbilityType != AbilityTypes.Passive && shouldRemove) {
            Debug.Log("Removing Slow");
            Destroy(this);
        }
    }

    public override void Deactivate() {
        base.Deactivate();
        bm.OnAbilityComplete -= OnAbilityComplete;
        bm.OnAbilityActivated -= OnAbilityActivated;
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
        foreach (BattleAbility ability in Target.ActiveAbilities) {
            if (ability.AbilityRef.AbilityType != AbilityTypes.Passive) {
                // Example: a modifier of 0 stays 0 instead of becoming -1.
                ability.APCostMod = Mathf.Max(0, ability.APCostMod - 1);
            }
        }
        Target.RemoveEffect(this);
    }

    public override void OnObjectDestroy() {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override string GetIconId() {
        return "iS1_28";
    }

    public override string GetStatusEffectSpriteId() {
        return "slow";
    }
}
