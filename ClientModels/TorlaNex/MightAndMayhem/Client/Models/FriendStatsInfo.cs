using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    /// <summary>
    /// Public stats of a friend's account, sent when they change.
    /// </summary>
    [ProtoContract]
    public class FriendStatsInfo
    {
        [ProtoMember(1)]
        public int AccountID { get; set; }

        [ProtoMember(2)]
        public int Trophies { get; set; }

        [ProtoMember(3)]
        public int BattleFlagID { get; set; }

        /// <summary>
        /// When the friend was last seen.
        /// </summary>
        [ProtoMember(4)]
        public DateTime LastUpdate { get; set; }
    }
}
