namespace TorlaNex.Network.Models
{
    /// <summary>
    /// Values travel as numbers, so existing members keep their numbers; new ones go at the end.
    /// </summary>
    public enum NetworkMessageTypes
    {
        GameOperation = 0,
        SphereServerResponse = 1,
        SphereServerStateChange = 2
    }
}
