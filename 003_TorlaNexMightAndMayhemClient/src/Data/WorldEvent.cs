using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Catalogue definition of a world event: its texts, banner, map position and the
    /// characters of its team.
    /// </summary>
    [ProtoContract]
    public class WorldEvent
    {
        [ProtoMember(1)]
        public int EventID { get; set; }

        [ProtoMember(2)]
        public string EventTitle { get; set; }

        [ProtoMember(3)]
        public string EventDescription { get; set; }

        [ProtoMember(4)]
        public int EventBannerAtlasId { get; set; }

        [ProtoMember(5)]
        public int EventBannerId { get; set; }

        [ProtoMember(6)]
        public float EventLocationX { get; set; }

        [ProtoMember(7)]
        public float EventLocationY { get; set; }

        /// <summary>
        /// Character ids of the event's team.
        /// </summary>
        [ProtoMember(8)]
        public List<int> EventTeamCharacters { get; set; }

        public WorldEvent()
        {
            EventTeamCharacters = new List<int>();
        }
    }
}
