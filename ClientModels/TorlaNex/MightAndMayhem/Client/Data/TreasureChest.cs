using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// A reward bundle: the chest's type and level and what it holds. Zero means none of that
    /// reward; Item is an item id, 0 for no item. ChestType is the Models enum, the one the
    /// game's screens compare it with.
    /// </summary>
    [ProtoContract]
    public class TreasureChest
    {
        [ProtoMember(1)]
        public Models.ChestTypes ChestType { get; set; }

        [ProtoMember(2)]
        public int Level { get; set; }

        [ProtoMember(3)]
        public int Gold { get; set; }

        [ProtoMember(4)]
        public int Gems { get; set; }

        [ProtoMember(5)]
        public int Orbs { get; set; }

        [ProtoMember(6)]
        public int Tokens { get; set; }

        [ProtoMember(7)]
        public int Item { get; set; }

        [ProtoMember(8)]
        public int BattleBoost { get; set; }

        [ProtoMember(9)]
        public int ItemCrates { get; set; }

        [ProtoMember(10)]
        public int PremiumItemCrates { get; set; }

        [ProtoMember(11)]
        public int CharacterCrates { get; set; }

        [ProtoMember(12)]
        public int PremiumCharacterCrates { get; set; }

        [ProtoMember(13)]
        public int EliteCharacterCrates { get; set; }

        public TreasureChest()
        {
        }

        public TreasureChest(int level, Models.ChestTypes chestType)
        {
            Level = level;
            ChestType = chestType;
        }

        /// <summary>
        /// First string id of the chest names: the name of a chest of type t is string
        /// ChestNameIds + t. The sources give no ids; this block is this client's own.
        /// </summary>
        public const int ChestNameIds = 10700;

        /// <summary>
        /// String id of this chest's name, as the chest screen shows it.
        /// </summary>
        public int GetDisplayNameId()
        {
            return ChestNameIds + (int)ChestType;
        }
    }
}
