/*
 * Strikes back at an enemy that damages the source. When damage lands on the source from an
 * ability that targets a single enemy, or from no ability, and the source has Defense above zero
 * and is neither disrupted nor stunned, a chance roll decides it. On success the attacker gets a
 * queued health loss of ceil(Offense times multiplier) and loses the same amount of Defense. The
 * field ba marks a counter as pending and blocks further counters until OnVisualImpact looks up
 * the queued health change and clears ba.
 */
using System;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;


public class BattleAbilityEffect_Counter : BattleAbilityEffect
{
    /// <summary>
    /// Non-null while a counter is pending, so at most one counter is queued between visual
    /// impacts.
    /// </summary>
    private BattleAbility ba;

    public BattleAbilityEffect_Counter()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnTargetedDamageApplied += new BattleManager.TargetedAbilityWithValueDelegate(OnTargetedDamageApplied);
        bm.OnVisualImpact += new BattleManager.TargetedAbilityDelegate(OnVisualImpact);
    }

    public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
    {
        if (src == (UnityEngine.Object)null)
            return;
        if (targ == (UnityEngine.Object)null)
            return;
        if (targ != Source)
            return;
        if ((double)this.Source.Defense <= 0.0)
            return;
        if (this.Source.Disrupted())
            return;
        if (this.Source.Stunned())
            return;
        if (src.SameTeam(targ))
            return;
        if (this.ba != (UnityEngine.Object)null)
            return;
        // A null ability passes this check; a non-null one must target a single enemy.
        if (ability != (UnityEngine.Object)null && !BattleAbility.TargetsSingleEnemy(ability))
            return;
        // NoChance is not consulted here, so this roll always comes from the RNG, and <= is used.
        this.cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
        if (cachedRand <= _Chance && !targ.isDead)
        {
            this.happened = true;
            this.ba = ability;
            // Makes this effect's ability the current one while the counter damage is queued.
            this.bm.CurrentAbility = this.AbilityRef;
            // For example, Offense 17 and multiplier 0.5 give 8.5, which rounds up to 9, so the
            // attacker gets a change of -9 and loses 9 Defense.
            float val = (float)UnityEngine.Mathf.CeilToInt(Source.Offense * _Multiplier);
            src.QueueHealthChange(Source, this.AbilityRef, -val, false);
            src.Defense -= val;
        }
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if ((UnityEngine.Object)targ == (UnityEngine.Object)null || (UnityEngine.Object)src == (UnityEngine.Object)null || (src.SameTeam(targ) || !this.happened) || this.AbilityRef.arrayPos.Count <= 0)
            return;
        // The last entry of arrayPos is the index used to find the queued health change, which
        // carries the "iS_Counter" tag.
        int arrayIndex = this.AbilityRef.arrayPos[this.AbilityRef.arrayPos.Count - 1];
        BattleManager.FindHealthChange(arrayIndex, "iS_Counter");
        // Clearing ba allows the next counter.
        this.ba = (BattleAbility)null;
    }

    public void OnDestroy()
    {
        this.bm.OnTargetedDamageApplied -= new BattleManager.TargetedAbilityWithValueDelegate(this.OnTargetedDamageApplied);
        this.bm.OnVisualImpact -= new BattleManager.TargetedAbilityDelegate(this.OnVisualImpact);
    }
}
