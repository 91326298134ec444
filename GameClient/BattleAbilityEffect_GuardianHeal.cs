/*
 * Heals the Source's teammates whenever damage lands on the Source. The heal is the damage amount
 * times _Multiplier. It is blocked while the Source is disrupted or stunned, and for abilities
 * that are RandomAll heal or radiation effects or that carry GuardianDoNoTarget or DestroyShield.
 * A visual-impact handler shows the health change with the "iA1_25" sprite when happened is set.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
public class BattleAbilityEffect_GuardianHeal : BattleAbilityEffect {
    public BattleAbilityEffect_GuardianHeal() {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);

        bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
        bm.OnVisualImpact += OnVisualImpact;
    }

    public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float damage) {
        if (Source != targ) return;
        if (Source.Disrupted()) return;
        if (Source.Stunned()) return;
        if (ability != null)
        foreach (AbilityEffect effect in ability.AbilityRef.EffectList) {
            if (effect.TargetingMethod == TargetingMethods.RandomAll) {
                if (effect.EffectType == EffectTypes.Heal ||
                    effect.EffectType == EffectTypes.Radiation) return; // only works from MC or enemy attacks
            }
        }
        if (ability != null) {
            foreach (AbilityEffect effect in ability.AbilityRef.EffectList) {
                if (effect.EffectType == EffectTypes.GuardianDoNoTarget) return;
                if (effect.EffectType == EffectTypes.DestroyShield) return;
            }

        }
        // Every other CharacterManager on Source's team is healed. For example, 50 damage with
        // _Multiplier 0.2 gives each of them 10.
        foreach (CharacterManager cm in bm.CharacterManagers) {
            if (Source.SameTeam(cm) && Source != cm) {
                cm.ApplyHeal(Source, AbilityRef, damage * _Multiplier);
            }
        }

    }

    /// <summary>
    /// Uses the last entry of AbilityRef.arrayPos as the index passed to FindHealthChange and does
    /// nothing when that list is empty. The flag is not cleared here.
    /// </summary>
    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        if (!happened) return;
        if (AbilityRef.arrayPos.Count > 0) {
            int res = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
            BattleManager.FindHealthChange(res, "iA1_25");
        }
    }

    public void OnDestroy() {
        bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
        bm.OnVisualImpact -= OnVisualImpact;
    }
}
