/*
 * Carries an account GUID and one AccountFriendship record over protobuf, while DestinationServer
 * stays in the local process.
 */
using System;
using ProtoBuf;
using TorlaNex.Social.Models;

namespace TorlaNex.Accounts.Models
{
    [ProtoContract]
    public class FriendshipManagementResponse
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }
        /// <summary>
        /// Changing this tag number would stop existing peers from reading the friendship record
        /// written under tag 3.
        /// </summary>
        [ProtoMember(3)]
        public AccountFriendship FriendshipRecord { get; set; }
        /// <summary>
        /// Not serialized. Member 2 is unused.
        /// </summary>
        [ProtoIgnore]
        public Guid DestinationServer { get; set; }
    }
}
