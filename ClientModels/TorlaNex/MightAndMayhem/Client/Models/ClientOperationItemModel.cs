/*
 * Protobuf-net envelope for one client operation: op code, Int64 sequence, priority and raw
 * payload bytes on tags 1 to 4.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
    using System;

    using ProtoBuf;
    using TorlaNex.Network.Models;

    [ProtoContract()]
    public class ClientOperationItemModel : INetworkOperation<GameClientOps>, INetworkOperation
    {
        [ProtoMember(1)]
        public GameClientOps op { get; set; }

        [ProtoMember(2)]
        public Int64 sequence { get; set; }

        [ProtoMember(3)]
        public GameOpPriorities priority { get; set; }

        [ProtoMember(4)]
        public Byte[] data { get; set; }

        Enum INetworkOperation.op { get { return this.op; } set { this.op = (GameClientOps)value; } }

        /// <summary>
        /// ProtoIgnore keeps destination off the wire, so a received item never carries it; it only
        /// holds what is set locally.
        /// </summary>
        [ProtoIgnore]
        public Guid destination { get; set; }
    }
}
