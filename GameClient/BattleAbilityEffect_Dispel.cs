/*
 * Removes every non-negative status from each cached target on one shared chance roll.
 * PerformLogic doesn't compare the source or the ability with its own, so it rolls for whatever
 * call reaches it. AffectTarget then shows a "dispel" sprite, but only while happened is set.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class BattleAbilityEffect_Dispel : BattleAbilityEffect
{

    public BattleAbilityEffect_Dispel()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
    }

    public override void PerformLogic(CharacterManager src, BattleAbility ability)
    {
        base.PerformLogic(src, ability);
        cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
        if (BattleManager.NoChance)
            cachedRand = -1.0f;
        if (cachedRand <= _Chance)
        {
            foreach (CharacterManager targ in cachedTargets)
            {

                // Matching statuses go into a separate list first, because removing them from
                // ActiveEffects while looping over it would change the collection during the loop.
                List<StatusEffect> seToRemove = new List<StatusEffect>();
                foreach (StatusEffect se in targ.ActiveEffects)
                {
                    if (!se.Negative)
                    {
                        Debug.Log("Removing SE = " + se.Name);
                        seToRemove.Add(se);
                    }
                }
                foreach (StatusEffect se in seToRemove)
                {
                    // Dead targets keep their statuses, but they still count toward setting
                    // happened.
                    if (!targ.isDead)
                    {
                        targ.RemoveEffect(se);
                    }
                }
                if (seToRemove.Count > 0)
                {
                    happened = true;
                }
                seToRemove.Clear();
            }
        }
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability)
    {
        if (cachedRand <= _Chance && Source == src)
        {
            foreach (CharacterManager targ in cachedTargets)
            {
                if (happened)
                {
                    BattleText.FloatingSprite(targ, "dispel", 0.25f);

                    // Clearing happened inside the loop means only the first cached target gets
                    // the sprite.
                    happened = false;
                }
            }
        }
    }
}
