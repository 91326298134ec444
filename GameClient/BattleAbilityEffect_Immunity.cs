/*
 * Listens to the Source character's own status-effect event rather than the battle manager's. On a
 * successful roll, it scales the potency of newly applied SlowCNS, Poison or EtherialPoison
 * effects by _Multiplier and removes an effect whose potency ends up at exactly 0.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
public class BattleAbilityEffect_Immunity : BattleAbilityEffect {

    public BattleAbilityEffect_Immunity() {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);
        Source.OnStatusEffectApplied += OnStatusEffectApplied;
    }

    public void OnStatusEffectApplied(CharacterManager src, StatusEffect se) {
        if (src == Source && se.Type == EffectTypes.SlowCNS || se.Type == EffectTypes.Poison || se.Type == EffectTypes.EtherialPoison) {
            cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
            if (cachedRand <= _Chance) {
                // A _Multiplier of 0.5 halves the potency, and 0 zeroes it, which triggers the
                // removal below.
                se.Potency *= _Multiplier;
                if (se.Potency == 0) {
                    src.RemoveEffect(se);
                }
            }
        }
    }

    public void OnDestroy() {
        Source.OnStatusEffectApplied -= OnStatusEffectApplied;
    }
}
