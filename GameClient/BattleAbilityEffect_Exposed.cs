/*
 * Adds no behavior of its own and works entirely through the inherited
 * BattleAbilityEffect_ApplyEffect logic.
 */
using UnityEngine;

public class BattleAbilityEffect_Exposed : BattleAbilityEffect_ApplyEffect
{
    public BattleAbilityEffect_Exposed()
    {
    }
}
