/// <summary>
/// Adds no members to BattleAbilityEffect, so it behaves exactly as the base class.
/// </summary>
public class BattleAbilityEffect_Immortality : BattleAbilityEffect
{
}
