/*
 * Heals the Source whenever a character on its team activates an ability, whether targeted or not.
 * There is no chance roll. The heal is the Source's Offense times _Multiplier, given only while
 * its defense fraction is strictly between 0 and 1 and it is alive. The change is then shown with
 * the "iS_Invigorate" sprite.
 */
using UnityEngine;

public class BattleAbilityEffect_Invigorate : BattleAbilityEffect {
    public BattleAbilityEffect_Invigorate() {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        bm.OnAbilityActivated += OnAbilityActivated;
    }

    /// <summary>
    /// Targeted activations are forwarded with the target dropped, so both event kinds run the same
    /// check.
    /// </summary>
    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        OnAbilityActivated(src, ability);
    }

    public void OnAbilityActivated(CharacterManager src, BattleAbility ability) {
        if (Source.Disrupted()) return;
        if (Source.Stunned()) return;
        if (Source.SameTeam(src)) {
            // For example, Defense 60 of a cached 100 gives 0.6, which qualifies. A full 1.0 or a
            // 0 fraction does not.
            float defPer = Source.Defense / Source.CachedCharacter.Defense;
            if (defPer < 1f && defPer > 0 && !Source.isDead) {
                Source.ApplyHeal(Source, AbilityRef, Source.Offense * _Multiplier);
                if (AbilityRef.arrayPos.Count > 0) {
                    int res = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                    BattleManager.FindHealthChange(res, "iS_Invigorate");
                }
            }
        }
    }

    public void OnDestroy() {
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
        bm.OnAbilityActivated -= OnAbilityActivated;
    }
}
