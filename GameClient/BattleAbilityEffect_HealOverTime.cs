using UnityEngine;

/// <summary>
/// Applies its effect through the base apply-effect behaviour.
/// </summary>
public class BattleAbilityEffect_HealOverTime : BattleAbilityEffect_ApplyEffect
{
    public BattleAbilityEffect_HealOverTime()
    {
    }
}
