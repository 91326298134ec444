/*
 * Counts how many effects of the same type the target carries, capped at a limit taken from
 * Duration, and shows that count as the display number. PreApply refuses a new application once
 * the target already carries that many.
 */
using UnityEngine;

/// <summary>
/// Cinematic class for i.S1_2, i.S1_28
/// </summary>
public class StatusEffect_Stacked : StatusEffect {
    public int Charges;
    public int ChargeLimit = 3;

    public override void Init() {
        base.Init();
        Timed = false;
        // The default of 3 is replaced by Duration, so a Duration of 2 allows two stacks.
        ChargeLimit = Duration;
    }

    public override void IncreaseEffect() {
        Charges = 0;
        foreach (StatusEffect effect in Target.ActiveEffects) {
            if (effect.Type == Type && Charges < ChargeLimit) {
                Charges++;
            }
        }
        DisplayNumber = Charges;
    }

    public override void OnObjectDestroy() {
        base.OnObjectDestroy();
    }

    public override bool PreApply(CharacterManager target) {
        Charges = 0;
        foreach (StatusEffect effect in Target.ActiveEffects) {
            if (effect.Type == Type) {
                Charges++;
                // Example: with a limit of 2, finding the second matching effect returns false.
                if (Charges >= ChargeLimit) {
                    return false;
                }
            }
        }
        return true;
    }
}
