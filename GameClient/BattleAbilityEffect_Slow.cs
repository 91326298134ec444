/*
 * Applies the Slow status through the apply-effect base class; it adds no behavior of its own.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Slow effect
/// </summary>
public class BattleAbilityEffect_Slow : BattleAbilityEffect_ApplyEffect
{
	public BattleAbilityEffect_Slow()
		: base()
	{	
	}
}
