/// <summary>
/// Animator states an ability plays. The name is the state's name in the base layer
/// ("Base Layer.Ability01"). The numbers are the ability slots 1 to 5; CinematicAbility gives a
/// slot only to values up to 5.
/// </summary>
public enum AnimationNames
{
    Ability01 = 1,
    Ability02 = 2,
    Ability03 = 3,
    Ability04 = 4,
    Ability05 = 5
}
