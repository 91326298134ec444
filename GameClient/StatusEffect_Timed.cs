/*
 * Counts an effect down once per round and destroys it when the count runs out. Only round-end
 * events whose account ID differs from the source's account are counted. Each IncreaseEffect adds
 * another Duration to the remaining rounds.
 */
using UnityEngine;

/// <summary>
/// Cinematic class for timed status effects
/// </summary>
public class StatusEffect_Timed : StatusEffect {

    public override void Init() {
        base.Init();
        Timed = true;
    }

    public override void Activate() {
        bm = BattleManager.Instance;
        bm.OnRoundEndOut += OnRoundEndOut;
        DisplayNumber = Duration;
    }

    public override void Deactivate() {
        base.Deactivate();
        bm.OnRoundEndOut -= OnRoundEndOut;
        Target.RemoveEffect(this);
    }

    private void OnRoundEndOut(int AccountRefID) {
        if (AccountRefID != Source.CachedAccount.ID) {
            // Example: Duration 2 shows 2 and drops to 1 after the first counted round end; the
            // next counted round end completes and destroys the effect.
            if (DisplayNumber > 1) {
                DisplayNumber--;
                Target.StatusEffectUpdate(Target, this);
            }
            else {
                CompleteEffect();
                Destroy(this);
            }
        }
    }

    public override void OnObjectDestroy() {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override void IncreaseEffect() {
        base.IncreaseEffect();
        // Example: 1 round left plus a Duration of 3 gives 4.
        DisplayNumber += Duration;
    }
}
