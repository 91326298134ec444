using UnityEngine;

/// <summary>
/// Cinematic class for implementing Sunbeam (i.S1_4)
/// 
/// Offense down by so much for so much for so many rounds
/// </summary>
public class StatusEffect_Sunbeam: StatusEffect_Timed {
    
    public override void Init() {
        base.Init();
        Negative = true;
        bm.OnVisualImpact += OnVisualImpact;
    }

    public override void Activate() {
        base.Activate();
        Name = "Sunbeam";
        IncreaseEffect();
        // IncreaseEffect has added Duration once more; the first application lasts Duration rounds.
        DisplayNumber = Duration;
    }

    /// <summary>
    /// Holds the offense actually removed when the full Potency would have taken offense to zero or
    /// below, so Deactivate gives back only that much. Example: offense 3, potency 5 takes 3 and
    /// returns 3.
    /// </summary>
    private float change = -1;
    public override void IncreaseEffect() {
        base.IncreaseEffect();
        if (Target.Offense - Potency <= 0) {
            change = Target.Offense;
        }
        Target.Offense = Mathf.Max(0, Target.Offense - Potency);
    }

    /// <summary>
    /// With no clamp, the full Potency is returned.
    /// </summary>
    public override void Deactivate() {
        base.Deactivate();
        if (change >= 0) {
            Target.Offense += change;
        }
        else {
            Target.Offense += Potency;
        }
        bm.OnVisualImpact -= OnVisualImpact;
    }

    private void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability) {

    }

    public override string GetIconId() {
        return "iS1_4";
    }

    public override string GetStatusEffectSpriteId() {
        return "weaken";
    }
}
