/*
 * Shield uses the current-offense apply-effect base unchanged; this class adds no behavior of its
 * own.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Shield Effect
/// </summary>
public class BattleAbilityEffect_Shield : BattleAbilityEffect_ApplyEffectCurrentOffense
{
	public BattleAbilityEffect_Shield()
		: base()
	{
	}
}
