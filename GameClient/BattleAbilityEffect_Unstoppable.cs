/*
 * Lets its Source shake off some status effects. It listens to Source's OnStatusEffectApplied, and
 * each time one of the nine listed types lands, a roll no higher than _Chance removes it again.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using UnityEngine;

public class BattleAbilityEffect_Unstoppable : BattleAbilityEffect
{
    public BattleAbilityEffect_Unstoppable() : base() 
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);

        Source.OnStatusEffectApplied += OnStatusEffectApplied;
    }

    public void OnStatusEffectApplied(CharacterManager src, StatusEffect se)
    {
        if (src == Source)
        {
            if (se.Type == EffectTypes.Burning || se.Type == EffectTypes.Doomed || se.Type == EffectTypes.Regeneration ||
                se.Type == EffectTypes.Sealed || se.Type == EffectTypes.TimeStop || se.Type == EffectTypes.Rage ||
                se.Type == EffectTypes.Slow || se.Type == EffectTypes.Sleep || se.Type == EffectTypes.Impure)
            {
                //check RNG
                cachedRand = (float)BattleManager.Instance.Rng.NextDouble();

                // Example: with _Chance 0.3, a roll of 0.2 removes the effect and 0.7 leaves it;
                // other effect types are never rolled for.
                if (cachedRand <= _Chance)
                {
                    src.RemoveEffect(se);
                }
            }
        }
    }

    public void OnDestroy()
    {
        Source.OnStatusEffectApplied -= OnStatusEffectApplied;
    }
}
