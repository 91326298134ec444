/// <summary>
/// Side a tutorial slide or dialogue character is shown on.
/// </summary>
public enum Alignment
{
    LEFT,
    RIGHT,
    Left = LEFT
}
