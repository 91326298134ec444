using System;

namespace TorlaNex.Network.Models
{
    /// <summary>
    /// How a message's Data is packed; 0 means plain.
    /// </summary>
    [Flags]
    public enum NetworkMessageOptions
    {
        None = 0,
        AES = 1,
        HasIV = 2,
        GZip = 4
    }
}
