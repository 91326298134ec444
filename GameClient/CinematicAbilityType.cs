/// <summary>
/// How a CinematicAbility plays. Every value but BattleBoost names a BaseAbility class: the value
/// followed by "Ability" (MeleeAbility, RangedAbility, ...) is the component CinematicAbility adds
/// by name. A battle boost has no BaseAbility.
/// </summary>
public enum CinematicAbilityType
{
    Melee,
    Ranged,
    Projectile,
    BeamToTarget,
    Self,
    BattleBoost
}
