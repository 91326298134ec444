/*
 * Applies the Prime status through the apply-effect base class; it adds no behavior of its own.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Prime effect
/// </summary>
public class BattleAbilityEffect_Prime : BattleAbilityEffect_ApplyEffect
{
	public BattleAbilityEffect_Prime()
		: base()
	{
	}
}
