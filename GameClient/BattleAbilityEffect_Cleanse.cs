/*
 * Removes negative statuses: each PerformLogic call rolls, without checking source or ability, and
 * on a pass destroys every negative status on each living cached target; AffectTarget shows a
 * cleanse sprite over every cached target for its own source.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Cleanse : BattleAbilityEffect
{
	// Use this for initialization
	public BattleAbilityEffect_Cleanse() {}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
	}
	
	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		base.PerformLogic (src, ability);
		
		// No NoChance override here; the real roll is always used.
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		
		if (cachedRand <= _Chance)
		{
			foreach (CharacterManager charM in cachedTargets)
			{
				// Negative statuses are collected first so ActiveEffects is not walked while they
				// are destroyed.
				List<StatusEffect> aux = new List<StatusEffect>();
				
				foreach(StatusEffect se in charM.ActiveEffects)
				{
					if (se.Negative)
					{
						aux.Add(se);
					}
				}
				
				foreach (StatusEffect se in aux)
				{
					if (!charM.isDead)
						UnityEngine.Object.Destroy(se);
				}
				
				aux.Clear();
			}
		}
	}
	
	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
        if (cachedRand <= _Chance && src == Source)
        {
            foreach (CharacterManager charM in cachedTargets)
            {
                BattleText.FloatingSprite(charM, "cleanse", 0.25f);
            }
        }
	}
}
