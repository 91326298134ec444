/*
 * Returns an account's inbox as a protobuf message holding a list of game messages.
 */
namespace TorlaNex.Accounts.Models
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using TorlaNex.Social.Models;

    [ProtoContract]
    public class InboxManagementResponse
    {
        public InboxManagementResponse()
        {
            // Protobuf writes nothing for an empty list, so creating it here keeps Messages
            // non-null after deserialization instead of leaving it null.
            this.Messages = new List<GameMessage>();
        }

        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }

        [ProtoMember(2)]
        public List<GameMessage> Messages { get; set; }
    }
}
