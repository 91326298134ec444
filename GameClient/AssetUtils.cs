/// <summary>
/// Ids of battle assets that code picks without game data.
/// </summary>
public static class AssetUtils
{
    /// <summary>
    /// Effect id of the random transformation. The other transformations use 5141 to 5146 in
    /// their ApplyEffect calls; 5144 is the one of that run none of them takes.
    /// </summary>
    public const int Transform_Random_VFXID = 5144;
}
