/*
 * Heals each cached target that is alive and below its CachedCharacter.Defense. The amount is the
 * Source's Offense times _Multiplier, gated by a chance roll during the ability's logic.
 * AffectTarget then shows the health change once for each cached target, using the same stored
 * roll.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
public class BattleAbilityEffect_Heal : BattleAbilityEffect {
    public BattleAbilityEffect_Heal() {
        
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);
    }
    /// <summary>
    /// With Offense 40 and _Multiplier 0.5, each eligible target is healed by 20. NoChance forces
    /// success by setting the roll to -1.
    /// </summary>
    public override void PerformLogic(CharacterManager src, BattleAbility ability) {
        base.PerformLogic(src, ability);
        if (Source == src && AbilityRef == ability) {
            cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
            if (BattleManager.NoChance) cachedRand = -1;
            if (cachedRand <= _Chance) {
                foreach (CharacterManager cm in cachedTargets) {
                    if (!cm.isDead) { // can only heal if they are not dead
                        if (cm.Defense < (cm.CachedCharacter.Defense)) { // can't heal if they already have max horde defense
                            cm.ApplyHeal(Source, AbilityRef, Source.Offense * _Multiplier);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reuses cachedRand from PerformLogic instead of rolling again, so the display matches whether
    /// the heal happened. The index shown is always the last arrayPos entry, once per target.
    /// </summary>
    public override void AffectTarget(CharacterManager src, BattleAbility ability) {
        if (Source == src && AbilityRef == ability && cachedRand <= _Chance) {
            for (int i = 0; i < cachedTargets.Count; i++) {
                if (AbilityRef.arrayPos.Count > 0) {
                    int res = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                    BattleManager.FindHealthChange(res, string.Empty);
                }
            }
            
        }
    }
}
