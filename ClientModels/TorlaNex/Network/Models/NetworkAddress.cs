using System;
using ProtoBuf;

namespace TorlaNex.Network.Models
{
    /// <summary>
    /// Sender of a message: the application and the client account it comes from.
    /// </summary>
    [ProtoContract]
    public class NetworkAddress
    {
        [ProtoMember(1)]
        public Guid Application { get; set; }

        [ProtoMember(2)]
        public Guid Client { get; set; }
    }
}
