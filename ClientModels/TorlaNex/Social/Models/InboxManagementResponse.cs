/*
 * Protocol Buffers reply that lists an account's inbox messages.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class InboxManagementResponse
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }

        [ProtoMember(2)]
        public List<GameMessage> Messages { get; set; }

        /// <summary>
        /// Because the list starts empty, a newly built response never has a null Messages, so
        /// callers can add to it right away.
        /// </summary>
        public InboxManagementResponse()
        {
            Messages = new List<GameMessage>();
        }
    }
}
