/*
<summary>
This Ability Effect adds an Enraged Status Effect when a character is damaged.
</summary>
*/

using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Enrage : BattleAbilityEffect
{
    /// <summary>
    /// A latch that allows one attempt per animation: the first qualifying damage sets it, and the
    /// completion of any ability animation clears it.
    /// </summary>
    public bool receivedDamage;
    public BattleAbilityEffect_Enrage()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnDamageApplied += new BattleManager.GlobalAbilityWithValueDelegate(OnDamageApplied);
        bm.OnTargetedDamageApplied += new BattleManager.TargetedAbilityWithValueDelegate(OnTargetedDamageApplied);
        bm.OnAbilityAnimationComplete += new BattleManager.GlobalAbilityDelegate(OnAbilityAnimationComplete);
        bm.OnVisualImpact += new BattleManager.TargetedAbilityDelegate(OnVisualImpact);
    }

    public void OnDamageApplied(CharacterManager src, BattleAbility ability, float amount)
    {
        if (src != Source)
        {
            return;
        }
        else if (Source.Defense <= 0.0f)
        {
            return;
        }
        else if (Source.CachedCharacter.BattleCharacterID != src.CachedCharacter.BattleCharacterID)
        {
            return;
        }
        else if (Source.Disrupted())
        {
            return;
        }
        else if (receivedDamage)
        {
            return;
        }
		// The latch is set before the roll, so a failed roll still uses up the attempt until the
		// next animation completes.
		receivedDamage = true;
		// NoChance is not consulted here, so this roll always comes from the RNG.
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
        if (cachedRand <= _Chance && !Source.isDead)
        {
            Source.ApplyEffect(Source, (BattleAbilityEffect)this, AbilityRef);
        }
    }

    public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
    {
        // The damaged target is passed as the src argument, so targeted damage that lands on the
        // source passes the first check.
        OnDamageApplied(targ, ability, amount);
    }

    public void OnAbilityAnimationComplete(CharacterManager src, BattleAbility ability)
    {
        // This runs for every ability animation, not only this effect's own.
        receivedDamage = false;
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        // The status display is refreshed on every visual impact, whatever the target.
        if (Source.UIBattleCharacterNode != null)
        {
            Source.UIBattleCharacterNode.UpdateStatusEffect();
        }
    }

    public void OnDestroy()
    {
        bm.OnDamageApplied -= new BattleManager.GlobalAbilityWithValueDelegate(OnDamageApplied);
        bm.OnTargetedDamageApplied -= new BattleManager.TargetedAbilityWithValueDelegate(OnTargetedDamageApplied);
        bm.OnAbilityAnimationComplete -= new BattleManager.GlobalAbilityDelegate(OnAbilityAnimationComplete);
        bm.OnVisualImpact -= new BattleManager.TargetedAbilityDelegate(OnVisualImpact);
    }
}
