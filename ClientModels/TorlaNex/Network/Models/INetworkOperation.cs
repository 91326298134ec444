using System;

namespace TorlaNex.Network.Models
{
    /// <summary>
    /// Untyped view of an operation envelope, for code that handles client and server ops alike.
    /// </summary>
    public interface INetworkOperation
    {
        Enum op { get; set; }
    }

    /// <summary>
    /// Operation envelope with its op enum: the op, its sequence number and its serialized data.
    /// </summary>
    public interface INetworkOperation<TOp>
    {
        TOp op { get; set; }

        Int64 sequence { get; set; }

        Byte[] data { get; set; }
    }
}
