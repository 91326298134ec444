/*
 * Protobuf-net contract for one daily reward entry, delivered inside GameDataModel.DailyRewards.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
    using System;

    using ProtoBuf;
    using TorlaNex.MightAndMayhem.Client.Data;

    [ProtoContract]
    public class DailyReward
    {
        /// <summary>
        /// Tags 1 to 9, not property names, identify each value on the wire, so renaming a property
        /// is harmless but renumbering one stops existing serialized data from reading back
        /// correctly.
        /// </summary>
        [ProtoMember(1)]
        public int DailyRewardID { get; set; }

        [ProtoMember(2)]
        public TreasureChest TreasureChest { get; set; }

        [ProtoMember(3)]
        public DailyRewardTypes RewardType { get; set; }

        [ProtoMember(4)]
        public String Title { get; set; }

        [ProtoMember(5)]
        public String Description { get; set; }

        [ProtoMember(6)]
        public int ItemQuantity { get; set; }

        [ProtoMember(7)]
        public int ItemId { get; set; }

        [ProtoMember(8)]
        public int IconAtlasId { get; set; }

        [ProtoMember(9)]
        public int IconId { get; set; }
    }
}
