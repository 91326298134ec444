/*
 * Adds no behaviour of its own beyond BattleAbilityEffect_ApplyEffect.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_Thorns : BattleAbilityEffect_ApplyEffect
{
    public BattleAbilityEffect_Thorns() : base() { }
}
