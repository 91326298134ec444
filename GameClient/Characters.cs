/// <summary>
/// Character ids the client checks by name. The number is the character's CharacterID in the game
/// data.
/// </summary>
public static class Characters
{
    public const int Barney = 100;
}
