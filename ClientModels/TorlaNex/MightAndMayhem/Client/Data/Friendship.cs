using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// The game's view of one friend, as AccountFriendship with the friend's stats added.
    /// </summary>
    [ProtoContract]
    public class Friendship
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

        /// <summary>
        /// Null until the friend's stats have been received.
        /// </summary>
        [ProtoMember(6)]
        public FriendStatsInfo Stats { get; set; }
    }
}
