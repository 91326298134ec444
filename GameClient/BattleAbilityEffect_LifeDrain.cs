/*
 * Heals the Source by a share of the damage it deals. Each hit the Source lands rolls a chance.
 * Success heals it by _Multiplier times the applied amount, while its defense fraction is strictly
 * between 0 and 1. The happened flag connects the damage handler to the visual-impact handler,
 * which shows the health change once.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
public class BattleAbilityEffect_LifeDrain : BattleAbilityEffect {

    public BattleAbilityEffect_LifeDrain() {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);

        bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
        bm.OnVisualImpact += OnVisualImpact;
    }

    public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount) {
        if (Source == src) {
            // Hits from abilities that have a DestroyShield effect never drain.
            if (BattleAbility.AbilityHasEffectType(ability, EffectTypes.DestroyShield)) return;
            // The roll is taken before the defense check, so a random number is used even when the
            // Source is at full or zero defense.
            cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
            if (BattleManager.NoChance) cachedRand = -1;
            float DefPer = Source.Defense / Source.CachedCharacter.Defense;
            if (cachedRand < _Chance && DefPer < 1 && DefPer > 0) {
                happened = true;
                // 80 damage with _Multiplier 0.25 heals the Source for 20.
                Source.ApplyHeal(Source, AbilityRef, _Multiplier * amount);
            }
        }
    }

    /// <summary>
    /// Shows the change only for the Source's own impact and clears happened so the same heal is
    /// not shown twice.
    /// </summary>
    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        if (Source == src && happened) {
            happened = false;
            if (AbilityRef.arrayPos.Count > 0) {
                int res = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                BattleManager.FindHealthChange(res, string.Empty);
            }
        }
    }

    public void OnDestroy() {
        bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
        bm.OnVisualImpact -= OnVisualImpact;

    }
}
