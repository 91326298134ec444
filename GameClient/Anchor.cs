/// <summary>
/// Point of the screen a tutorial element is placed against (DisplayUtils.SetAnchor).
/// </summary>
public enum Anchor
{
    Center,
    Bottom
}
