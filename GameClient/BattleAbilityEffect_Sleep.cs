/*
 * Applies the Sleep status through the apply-effect base class; it adds no behavior of its own.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Sleep Effect
/// </summary>
public class BattleAbilityEffect_Sleep : BattleAbilityEffect_ApplyEffect
{
	public BattleAbilityEffect_Sleep()
		: base()
	{
	}
}
