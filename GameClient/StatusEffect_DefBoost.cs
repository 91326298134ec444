/*
 * Defines a status effect type with no behaviour of its own beyond StatusEffect.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_DefBoost : StatusEffect
{
	public StatusEffect_DefBoost()
	{
	}
}
