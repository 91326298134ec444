using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Catalogue definition of an item, shared by every copy an account owns (see ItemData).
    /// Tag numbers are the wire identity; give a new member the next free tag.
    /// </summary>
    [ProtoContract]
    public class Item
    {
        [ProtoMember(1)]
        public int ID { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int NameId { get; set; }

        [ProtoMember(4)]
        public string Description { get; set; }

        [ProtoMember(5)]
        public int DescriptionId { get; set; }

        [ProtoMember(6)]
        public string Flavor { get; set; }

        [ProtoMember(7)]
        public string Keyword { get; set; }

        [ProtoMember(8)]
        public int KeywordId { get; set; }

        [ProtoMember(9)]
        public string Summary { get; set; }

        /// <summary>
        /// 1 (lowest) to 6; Rarity is its display name.
        /// </summary>
        [ProtoMember(10)]
        public int Quality { get; set; }

        [ProtoMember(11)]
        public string Rarity { get; set; }

        [ProtoMember(12)]
        public string CustomName { get; set; }

        [ProtoMember(13)]
        public int AbilityId { get; set; }

        [ProtoMember(14)]
        public float BaseValueModifier { get; set; }

        [ProtoMember(15)]
        public float MultiplierModifier { get; set; }

        [ProtoMember(16)]
        public float ChanceModifier { get; set; }

        /// <summary>
        /// Id of the item this one upgrades into; 0 when it has no upgrade.
        /// </summary>
        [ProtoMember(17)]
        public int UpgradeItem { get; set; }

        [ProtoMember(18)]
        public int UpgradeCost { get; set; }

        [ProtoMember(19)]
        public int UpgradeCastleLevelRequirement { get; set; }

        /// <summary>
        /// Seconds that crafting one copy takes.
        /// </summary>
        [ProtoMember(20)]
        public int CraftingTimeCost { get; set; }

        [ProtoMember(21)]
        public int BuyValue { get; set; }

        /// <summary>
        /// Dust gained by recycling one copy at item level 1.
        /// </summary>
        [ProtoMember(22)]
        public int DustValue { get; set; }

        [ProtoMember(23)]
        public int AssetBundleId { get; set; }

        /// <summary>
        /// World event the item belongs to; 0 for none.
        /// </summary>
        [ProtoMember(24)]
        public int EventId { get; set; }

        /// <summary>
        /// Recycle value of a copy at the given item level: the dust value once per level, and
        /// at least once.
        /// </summary>
        public float GetSellValue(int itemLevel)
        {
            return DustValue * (float)System.Math.Max(1, itemLevel);
        }

        /// <summary>
        /// True when the item has an upgrade and the castle is high enough for it.
        /// </summary>
        public bool IsUpgradeable(int castleLevel)
        {
            return UpgradeItem != 0 && castleLevel >= UpgradeCastleLevelRequirement;
        }
    }
}
