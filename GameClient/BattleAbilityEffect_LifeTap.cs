/*
 * Each time the Source activates an ability, targeted or not, this sets CastThisRound on every
 * ability in its ActiveAbilities list.
 */
using UnityEngine;

public class BattleAbilityEffect_LifeTap : BattleAbilityEffect {
    public BattleAbilityEffect_LifeTap() {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);
        bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
    }

    public void OnAbilityActivated(CharacterManager src, BattleAbility ability) {
        if (src == Source) {
            foreach (BattleAbility ba in Source.ActiveAbilities) {
                ba.CastThisRound = true;
            }
        }
    }

    /// <summary>
    /// Targeted activations are forwarded with the target dropped so both events share one handler.
    /// </summary>
    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        OnAbilityActivated(src, ability);
    }

    public void OnDestroy() {
        bm.OnAbilityActivated -= OnAbilityActivated;
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
    }
}
