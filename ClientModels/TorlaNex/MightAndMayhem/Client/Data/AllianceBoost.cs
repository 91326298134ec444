using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Tags 2 and 3 are absent. Give new fields numbers above 11 so that old data never fills them.
    /// Duration is in minutes, so 90 is an hour and a half. Cost is in gems. The name and
    /// description are looked up through NameId and DescriptionId.
    /// </summary>
    [ProtoContractAttribute]
    public class AllianceBoost
    {
        /// <summary>
        /// Boost id
        /// </summary>
        [ProtoMemberAttribute(1)]
        public int Id { get; set; }


        /// <summary>
        /// Gem cost
        /// </summary>
        [ProtoMemberAttribute(4)]
        public int Cost { get; set; }


        /// <summary>
        /// How long does the boost last in minutes
        /// </summary>
        [ProtoMemberAttribute(5)]
        public int Duration { get; set; }


        /// <summary>
        /// Minimum player level
        /// </summary>
        [ProtoMemberAttribute(6)]
        public int LevelRequirement { get; set; }


        /// <summary>
        /// Id of icon sprite
        /// </summary>
        [ProtoMemberAttribute(7)]
        public int IconId { get; set; }


        /// <summary>
        /// Id of icon atlas
        /// </summary>
        [ProtoMemberAttribute(8)]
        public int IconAtlasId { get; set; }


        /// <summary>
        /// Sorting id for the boost
        /// </summary>
        [ProtoMemberAttribute(9)]
        public int SortingId { get; set; }


        /// <summary>
        /// Language id for the name of this boost
        /// </summary>
        [ProtoMemberAttribute(10)]
        public int NameId { get; set; }


        /// <summary>
        /// Language id for the description of this boost
        /// </summary>
        [ProtoMemberAttribute(11)]
        public int DescriptionId { get; set; }
    }
}
