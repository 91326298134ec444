/*
 * Defines the protobuf contracts for one account's friend list. AccountFriendshipList holds the
 * owning AccountID and one AccountFriendship entry per related account, and each entry's
 * relationship is a FriendshipTypes value. ProtoMember numbers, not property names, identify
 * fields on the wire, so they must stay fixed.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class AccountFriendshipList
    {
        /// <summary>
        /// This is the list owner's id, kept apart from the AccountID inside each entry.
        /// </summary>
        [ProtoMember(1)]
        public int AccountID { get; set; }

        [ProtoMember(2)]
        public List<AccountFriendship> Friends { get; set; }

        /// <summary>
        /// protobuf-net runs this constructor, so an empty friend list arrives empty, not null.
        /// </summary>
        public AccountFriendshipList()
        {
            Friends = new List<AccountFriendship>();
        }
    }

    [ProtoContract]
    public class AccountFriendship
    {
        [ProtoMember(1)]
        public string DisplayName { get; set; }

        [ProtoMember(2)]
        public int AccountID { get; set; }

        [ProtoMember(3)]
        public FriendshipTypes FriendshipType { get; set; }

        [ProtoMember(4)]
        public bool IsOnline { get; set; }

        [ProtoMember(5)]
        public int DisplayNameLanguageId { get; set; }
    }

    /// <summary>
    /// Sent as the int value. Zero is not a member, so an unset FriendshipType has no name.
    /// </summary>
    public enum FriendshipTypes : int
    {
        /// <summary>
        /// Only 1 to 10 are distinct wire values, and the aliases below add none.
        /// </summary>
        Friend = 1,
        Ignored = 2,
        Pending = 3,
        PendingSource = 4,
        SocialFriend = 5,
        AutoFriend = 6,
        IgnoreMute = 7,
        IgnoreUnmuted = 8,
        ModFriend = 9,
        Supporter = 10,
        /// <summary>
        /// From here on every name shares a value above it. For example, FriendRequest,
        /// PendingIncoming and RequestReceived all parse to 3, and ToString on a shared value may
        /// return any of its names.
        /// </summary>
        Friends = Friend,
        Online = Friend,
        Offline = Friend,
        Accepted = Friend,
        Favorite = Friend,
        FriendRequest = Pending,
        PendingIncoming = Pending,
        RequestReceived = Pending,
        FriendRequestSent = PendingSource,
        PendingOutgoing = PendingSource,
        Requested = PendingSource,
        RequestSent = PendingSource,
        Ignoring = Ignored,
        Blocked = Ignored,
        Rejected = Ignored
    }
}
