/*
 * On the owner's own non-blessing ability, rolls once and applies this effect to every living,
 * non-evading cached target. AffectTarget then runs the matching statuses and refreshes the UI.
 * Nothing happens when the owner has no Defense or is untargettable. Nothing happens during the
 * mission-1 tutorial sequence either.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Provoke effect
/// </summary>
public class BattleAbilityEffect_Provoke : BattleAbilityEffect
{
	public BattleAbilityEffect_Provoke()
		: base()
	{
		
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
	}
	
	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{		
		base.PerformLogic(src, ability);
		
		if(Source != src)
			return;
		
		if(Source.Defense <= 0)
			return;
		
		if(ability.AbilityRef.AbilityType == AbilityTypes.BLESSING)
			return;
		
		if(Source.Untargettable)
			return;
		
		// Only mission battles (MissionID not -1) whose tutorial sequence is unfinished, while the
		// account is on mission 1, are skipped.
		if(bm.CachedBattleData.MissionID != -1 && !TutorialManager.Instance.SequenceTutOver && Account.CurrentMission == 1)
			return;
		
		// Unlike several other effects here, BattleManager.NoChance is not checked before this
		// roll.
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		if(cachedRand <= _Chance)
		{
			foreach(CharacterManager c in cachedTargets)
			{
				if(!c.isDead && !c.Evading)
				{
					c.ApplyEffect(Source, (BattleAbilityEffect)this, AbilityRef);
				}
			}
		}
	}
	
	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		// Reuses the roll stored by PerformLogic, so PerformLogic must run first for the same
		// ability.
		if(Source == src && AbilityRef == ability && cachedRand < _Chance)
		{
			foreach(CharacterManager c in cachedTargets)
			{
				foreach(StatusEffect e in c.ActiveEffects)
				{
					if(e.Type == AbilityEffectRef.EffectType)
					{
						e.AffectTarget(c, ability);
						
						if(c != null)
							c.UIBattleCharacterNode.UpdateStatusEffect();
					}
				}
			}
		}
	}
}
