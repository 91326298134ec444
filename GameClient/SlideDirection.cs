/// <summary>
/// How a tutorial slide moves onto or off the screen; NONE shows or hides it in place.
/// </summary>
public enum SlideDirection
{
    NONE,
    EnterHorizontal,
    EnterVertical,
    ExitHorizontal,
    ExitVertical
}
