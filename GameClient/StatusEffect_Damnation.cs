/*
 * A Doom variant that loads its hand visual when the source returns from the ability that applied
 * it, rather than when the target returns.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Damnation : StatusEffect_Doom
{
	public override void OnCharacterArriveBack (CharacterManager src, BattleAbility ability)
	{
		if(src==Source && ability == AbilityRef)
			LoadDoomHands();
	}
}
