/*
 * Protocol Buffers contract for a friendship action between two accounts, with an optional message
 * and the language of that message.
 */
using ProtoBuf;
using System;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class FriendshipManagementRequest
    {
        /// <summary>
        /// This is a constant, not a property, so it is never serialized with the message.
        /// </summary>
        public const int MaxFriendCount = 100;

        [ProtoMember(1)]
        public int AccountID { get; set; }

        [ProtoMember(3)]
        public int TargetAccountID { get; set; }

        [ProtoMember(4)]
        public string Message { get; set; }

        [ProtoMember(5)]
        public SocialNetworkProviders SocialProvider { get; set; }

        [ProtoMember(6)]
        public int MessageLanguageId { get; set; }

        /// <summary>
        /// ProtoIgnore keeps SourceServer and SourceTaskID off the wire. A deserialized copy holds
        /// their defaults, Guid.Empty and 0, until code on that side sets them.
        /// </summary>
        [ProtoIgnore]
        public Guid SourceServer { get; set; }

        [ProtoIgnore]
        public long SourceTaskID { get; set; }
    }
}
