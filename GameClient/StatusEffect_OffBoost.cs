/*
 * Status effect type with no behaviour beyond what StatusEffect provides.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_OffBoost : StatusEffect
{
}
