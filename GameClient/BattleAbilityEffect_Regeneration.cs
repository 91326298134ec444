/*
 * At every round-start-in event, heals the owning character by Offense × _Multiplier if it is
 * alive and below base Defense. It then updates the health-change display for the last arrayPos
 * entry. The account ID is not checked, so it runs on either side's round.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for regeneration
/// </summary>
public class BattleAbilityEffect_Regeneration : BattleAbilityEffect
{
	public BattleAbilityEffect_Regeneration()
		: base()
	{
		
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnRoundStartIn += OnRoundStartIn;
	}
	
	public void OnRoundStartIn(int AccountRefID)
	{
		// Example: Defense 60 of 100, Offense 50 and multiplier 0.2 heal 10; at full Defense
		// nothing happens.
		if(Source.Defense < Source.CachedCharacter.Defense && !Source.isDead)
		{
			Source.ApplyHeal(Source, AbilityRef, Source.Offense * _Multiplier);
			
			if(AbilityRef.arrayPos.Count > 0)
			{
				int arrayPos = (int)AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
				
				BattleManager.FindHealthChange(arrayPos, string.Empty);
			}
		}
	}
	
	public void OnDestroy()
	{
		bm.OnRoundStartIn -= OnRoundStartIn;
	}
}
