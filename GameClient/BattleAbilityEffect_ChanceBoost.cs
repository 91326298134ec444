/*
 * At Init, multiplies by its own _Multiplier each other effect on the BattleManager object that
 * shares its source and has a multiplier below 1; with none found, the source's Offense is scaled
 * instead.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ChanceBoost : BattleAbilityEffect
{
	public BattleAbilityEffect_ChanceBoost() {}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityRef)
	{
		base.Init (src, ability, abilityRef);
		bool ismultiplied = false;
		foreach (BattleAbilityEffect bae in BattleManager.Instance.gameObject.GetComponents <BattleAbilityEffect>())
		{
			if (Source == bae.Source && this != bae && bae._Multiplier < 1)
			{
				ismultiplied = true;
				// Example: 0.5 with this 0.8 becomes 0.4.
				bae._Multiplier *= this._Multiplier;
			}
		}
		if (!ismultiplied)
			Source.Offense *= _Multiplier;
	}
}
