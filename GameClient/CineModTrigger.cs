/// <summary>
/// The battle event a cinematic trigger listens for, one value per CT_* class, named after the
/// matching BattleEvents event. CT_BaseTrigger.GetString returns the value's name.
/// </summary>
public enum CineModTrigger
{
    AbilityActivated,
    AbilityEffectActivated,
    AbilityEffectLogicExecuted,
    AbilityEffectLogicFailed,
    AnimationPlayed,
    BattleEndIn,
    BattleEndOut,
    BattleStartIn
}
