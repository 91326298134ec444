/*
 * Protocol Buffers request for an inbox action on an account. It carries a message object, a
 * message ID, or both.
 */
using ProtoBuf;
using System;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class InboxManagementRequest
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }

        [ProtoMember(2)]
        public GameMessage Message { get; set; }

        [ProtoMember(3)]
        public string MessageId { get; set; }
    }
}
