/*
 * Gives every cached target that is alive and not evading a chance to gain Enrage stacks after the
 * owning ability's logic has run. The check is for the Source character's own ability only. Init
 * subscribes to the battle manager's post-logic event and OnDestroy unsubscribes. The shared
 * happened flag, set during post-logic, later lets AffectTarget push matching status effects to
 * their targets.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Linq;

public class BattleAbilityEffect_Enrager : BattleAbilityEffect
{
    public BattleAbilityEffect_Enrager()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);

        bm.OnAbilityPostLogic += OnAbilityPostLogic;
    }

    public void OnAbilityPostLogic(CharacterManager src, BattleAbility ability)
    {
        // Responds only to the owning character and ability, and does nothing when the source's
        // attack was evaded.
        if (Source == src && AbilityRef == ability && !src.Evaded)
        {
            // In the early tutorial missions this returns without any roll. The condition is:
            // tutorial sequence not finished, current mission 2 or lower, and a real mission ID.
            if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission <= 2 && bm.CachedBattleData.MissionID != -1) return;
            // OrderBy on a bool puts false before true and is a stable sort, so the Source moves
            // to the end and the other targets keep their order.
            cachedTargets = cachedTargets.OrderBy(o => o == this.Source).ToList();
            foreach (CharacterManager cm in cachedTargets)
            {
                if (!cm.isDead && !cm.Evading)
                {
                    cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
                    // NoChance forces -1. That is below any chance of zero or more, so the roll
                    // always succeeds.
                    if (BattleManager.NoChance) cachedRand = -1;
                    if (cachedRand < _Chance)
                    {
                        happened = true;
                        // Applies BaseValue stacks, each with potency Multiplier times this
                        // target's Offense. For example, BaseValue 2, Multiplier 0.25 and Offense
                        // 40 give two Enrage applications of 10.
                        for (int i = 0; i < AbilityEffectRef.BaseValue; i++)
                        {
                            cm.ApplyEffect(cm, this, AbilityRef, "Enrage", AbilityEffectRef.Multiplier * cm.Offense);
                        }
                    }

                }

            }
        }

    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability)
    {
        if (Source == src && AbilityRef == ability)
        {
            foreach (CharacterManager cm in cachedTargets)
            {
                // Only status effects whose Type equals this ability effect's EffectType are
                // pushed, and only once a roll has succeeded.
                if (happened)
                {
                    foreach (StatusEffect se in cm.ActiveEffects)
                    {
                        if (se.Type == AbilityEffectRef.EffectType)
                        {
                            se.AffectTarget(cm, ability);
                        }
                    }
                }
            }
        }
    }

    public void OnDestroy()
    {
        bm.OnAbilityPostLogic -= OnAbilityPostLogic;
    }
}
