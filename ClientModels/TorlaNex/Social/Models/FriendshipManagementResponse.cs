/*
 * Protocol Buffers reply that returns one friendship record for an account.
 */
using ProtoBuf;
using System;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class FriendshipManagementResponse
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }

        [ProtoMember(3)]
        public AccountFriendship FriendshipRecord { get; set; }

        /// <summary>
        /// This is not serialized, so a received response has Guid.Empty here until it is set
        /// locally.
        /// </summary>
        [ProtoIgnore]
        public Guid DestinationServer { get; set; }
    }
}
