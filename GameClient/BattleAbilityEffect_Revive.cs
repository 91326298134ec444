/*
 * On the owner's own ability, rolls _Chance once and revives every dead cached target with its
 * base Defense × _Multiplier. AffectTarget then handles every cached target, alive or not, for the
 * same source and ability when the stored roll passed. For each it starts a 1.85-second idle
 * coroutine, updates the health-change display and refreshes the status UI.
 */
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for revive
/// </summary>
public class BattleAbilityEffect_Revive : BattleAbilityEffect
{
	public BattleAbilityEffect_Revive()
		: base()
	{
	}
	
	/// <summary>
	/// Perform the logic for the effect
	/// </summary>
	/// <param name="src">Source of the action</param>
	/// <param name="ability">Ability the effect was called from</param>
	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{		
		base.PerformLogic(src, ability);
		
		if(Source == src && AbilityRef == ability)
		{	
			cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
			
			if(cachedRand <= _Chance)
			{
				Debug.Log("Reviving...");
				
				foreach(CharacterManager c in cachedTargets)
				{
					if(c.isDead)
					{
						// Example: a base Defense of 200 with multiplier 0.5 revives with 100.
						c.Revive(Source, AbilityRef, c.CachedCharacter.Defense * _Multiplier);
					}
				}
			}
		}
	}
	
	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		// Relies on the cachedRand set by PerformLogic, which must run first for this ability.
		if(Source == src && AbilityRef == ability && cachedRand <= _Chance)
		{
			foreach(CharacterManager c in cachedTargets)
			{
				StartCoroutine(c._reIdle(c, 1.85f));
			
				if(AbilityRef.arrayPos.Count > 0)
				{
					int arrayPos = (int)AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];

					BattleManager.FindHealthChange(arrayPos, string.Empty);
				}
				
				c.UIBattleCharacterNode.UpdateStatusEffect();
				
			}
		}
	}
}
