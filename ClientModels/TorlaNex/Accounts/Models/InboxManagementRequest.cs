/*
 * Carries one inbox request over protobuf: the account, an optional game message and a message id.
 */
namespace TorlaNex.Accounts.Models
{
    using System;
    using ProtoBuf;
    using TorlaNex.Social.Models;

    [ProtoContract]
    public class InboxManagementRequest
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }

        [ProtoMember(2)]
        public GameMessage Message { get; set; }

        /// <summary>
        /// Tag 4 identifies this field on the wire, so changing it breaks messages from peers
        /// already using it.
        /// </summary>
        [ProtoMember(4)]
        public string MessageId { get; set; }
    }
}
