using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Values shared by ability descriptions and mission rewards.
/// </summary>
public static class Constants
{
    /// <summary>
    /// The icons that stand for a fighter's offense and defense (health) in text.
    /// </summary>
    public static string OffenseCharacter { get { return LogCharacters.Attack; } }
    public static string DefenseCharacter { get { return LogCharacters.Health; } }

    /// <summary>
    /// True for the global release of the game, which gives smaller challenge-mission rewards.
    /// </summary>
    public static readonly bool GLOBAL = true;
}
