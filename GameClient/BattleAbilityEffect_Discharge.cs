/*
 * Deals damage when the source is defeated, unless a player forfeited. No new roll is made: it
 * reuses the cachedRand left by the last roll. On success it refreshes the target list from the
 * ability and damages each living target for Offense times the multiplier, looking up each queued
 * health change right after the damage is applied.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Discharge : BattleAbilityEffect
{

    public BattleAbilityEffect_Discharge()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnClientCharacterDefeated += new BattleManager.GlobalAction(OnClientCharacterDefeated);
    }

    public void OnClientCharacterDefeated(CharacterManager src)
    {
        // Discharge Event
        if (Source == src)
        {
            if (!bm.PlayerForfeited && !bm.OpponentForfeited)
            {
                // cachedRand here holds whatever value the last roll stored.
                if (cachedRand <= _Chance)
                {
                    // The shake checks the old target list, before the refresh on the next line.
                    if (cachedTargets.Count > 0)
                        CameraShake.ShakeCamera();

                    // The targets are taken again here because the battle may have changed since
                    // they were cached.
                    cachedTargets = AbilityRef.GetTargets(AbilityEffectRef, false);

                    foreach (CharacterManager targ in cachedTargets)
                    {
                        if (!targ.isDead)
                        {
                            targ.ApplyDamage(Source, AbilityRef, (Source.Offense * _Multiplier));
                            if (AbilityRef.arrayPos.Count > 0)
                            {
                                int index = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                                BattleManager.FindHealthChange(index);
                            }
                        }
                    }
                }
            }
        }


    }

    public void OnDestroy()
    {
        bm.OnClientCharacterDefeated -= new BattleManager.GlobalAction(OnClientCharacterDefeated);
    }

}
