/*
 * Protobuf-net envelope for one server operation: GameServerOps code, Int64 sequence and payload
 * bytes on tags 1 to 3, with no priority field.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
    using System;

    using ProtoBuf;
    using TorlaNex.Network.Models;

    [ProtoContract()]
    public class ServerOperationItemModel : INetworkOperation<GameServerOps>, INetworkOperation
    {
        [ProtoMember(1)]
        public GameServerOps op { get; set; }

        [ProtoMember(2)]
        public Int64 sequence { get; set; }
      
        [ProtoMember(3)]
        public Byte[] data { get; set; }

        /// <summary>
        /// Lets non-generic INetworkOperation callers read op as Enum; the setter casts the value
        /// back to GameServerOps.
        /// </summary>
        Enum INetworkOperation.op { get { return this.op; } set { this.op = (GameServerOps)value; } }

        [ProtoIgnore]
        public Guid destination { get; set; }
    }
}
