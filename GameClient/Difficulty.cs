/// <summary>
/// Mission difficulty as stored in a completed mission; the numbers match
/// MissionExtensions.MissionDifficulties, and Elite is the highest (Champion there).
/// </summary>
public enum Difficulty
{
    Normal = 1,
    Heroic = 2,
    Elite = 3
}
