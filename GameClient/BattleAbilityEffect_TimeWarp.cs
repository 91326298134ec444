/*
 * Gives its Source a chance to recast an ability. After Source completes an ability while not
 * under TimeStop, a roll against _Chance clears that ability's CastThisRound flag, at most once
 * per ability until reset. The next animation completion then shows a floating proc icon. The
 * happened flag carries the result from OnAbilityComplete to OnAbilityAnimationComplete, and
 * timesWarped is reset for Source's abilities when its team's round starts.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_TimeWarp : BattleAbilityEffect
{
    public BattleAbilityEffect_TimeWarp() : base() 
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnAbilityComplete += this.OnAbilityComplete;
        bm.OnAbilityAnimationComplete += this.OnAbilityAnimationComplete;
        bm.OnRoundStartOut += this.OnRoundStartOut;
        ability.timesWarped = 0;
        happened = false;
    }

    public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
    {
        if (Source == src && !src.HasStatusEffect(EffectTypes.TimeStop))
        {
            cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
            happened = false;
            if (BattleManager.NoChance == true)
            {
                // NoChance forces a roll of -1, which passes any _Chance of 0 or more.
                cachedRand = -1f;
            }

            // Example: with _Chance 0.25, a roll of 0.1, 4 AP left, a cost of 3 and no warp yet,
            // the ability can be cast again.
            if(cachedRand <= _Chance && bm.AP >= ability.APCost && ability.timesWarped < 1)
            {
                happened = true;
                ability.CastThisRound = false;
                ability.timesWarped++;
            }
        }
    }

    public void OnAbilityAnimationComplete(CharacterManager src, BattleAbility ability)
    {
        if(Source == src && happened)
        {
            //play proc
            BattleText.FloatingSprite(Source, "timewarp", 0.25f);
            happened = false;
        }
    }

    public void OnRoundStartOut(int CurrentID)
    {
        if (bm.CurrentTeamID == CurrentID)
        {
            foreach (BattleAbility ba in Source.ActiveAbilities)
            {
                ba.timesWarped = 0;
            }
        }
    }

    public void OnDestroy()
    {
        bm.OnAbilityComplete -= this.OnAbilityComplete;
        bm.OnAbilityAnimationComplete -= this.OnAbilityAnimationComplete;
        bm.OnRoundStartOut -= this.OnRoundStartOut;
    }
}
