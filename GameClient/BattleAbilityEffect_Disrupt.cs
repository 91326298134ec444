using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// A preset ApplyEffect that has no overrides.
/// </summary>
public class BattleAbilityEffect_Disrupt : BattleAbilityEffect_ApplyEffect
{
    public BattleAbilityEffect_Disrupt()
    {
    }
}
