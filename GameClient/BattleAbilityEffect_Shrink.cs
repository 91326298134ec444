using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Applies shrink to the target when the source deals damage
/// </summary>
public class BattleAbilityEffect_Shrink :  BattleAbilityEffect_PassiveDmgEffect
{
	public BattleAbilityEffect_Shrink()
			: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		// Set after base.Init so the passive damage handler applies shrink.
		effectToAdd = "Shrink";
	}
}
