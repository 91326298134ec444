using ProtoBuf;
using System.Collections.Generic;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class AccountFriendshipList
    {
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
        Friend = 1,
        Ignored = 2,
        Pending = 3,
        PendingSource = 4,
        SocialFriend = 5,
        AutoFriend = 6,
        Requested = 7,
        Ignoring = 8,
        IgnoreMute = 9,
        PendingIncoming = 10,
        PendingOutgoing = 11,
        IgnoreUnmuted = 12,
        FriendRequest = 13,
        FriendRequestSent = 14,
        RequestReceived = 15,
        RequestSent = 16,
        ModFriend = 17,
        Online = 18,
        Offline = 19,
        Supporter = 20,
        Accepted = 21,
        Favorite = 22,
        Rejected = 23,
        Blocked = 24,
        Friends = Friend
    }
}
