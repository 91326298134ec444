/*
 * Applies the Polymorph status through the apply-effect base class; it adds no behavior of its
 * own.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Polymorph effect
/// </summary>
public class BattleAbilityEffect_Polymorph : BattleAbilityEffect_ApplyEffect
{
	public BattleAbilityEffect_Polymorph()
		: base()
	{
	}
}
