using System;
using ProtoBuf;

namespace TorlaNex.Network.Models
{
    /// <summary>
    /// One frame on the game socket: the type selects the handler, Data carries that handler's
    /// serialized payload, and Options says whether Data is encrypted or compressed.
    /// </summary>
    [ProtoContract]
    public class NetworkMessage
    {
        [ProtoMember(1)]
        public NetworkMessageTypes MessageType { get; set; }

        [ProtoMember(2)]
        public byte[] Data { get; set; }

        /// <summary>
        /// Flags; AES and GZip are set and cleared as Data is encrypted or compressed.
        /// </summary>
        [ProtoMember(3)]
        public NetworkMessageOptions Options { get; set; }

        /// <summary>
        /// Only meaningful when Options has HasIV.
        /// </summary>
        [ProtoMember(4)]
        public byte[] IV { get; set; }

        [ProtoMember(5)]
        public NetworkAddress Source { get; set; }
    }
}
