/*
 * Describes what a shop bundle grants as a protobuf-net contract: orbs, gold, gems, five kinds of
 * crate counts, battle boosts, treasure-chest items, battle flag and character IDs, and a bundle
 * type. Character and BattleFlag are unserialized shortcuts over the first entry of their lists.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class ShopBundleData
    {

        /// <summary>
        /// A new bundle starts with every count at zero and every collection empty, not null; the
        /// five crate counts are left at their default of zero.
        /// </summary>
        public ShopBundleData()
        {
            Orbs = 0;
            Gold = 0;
            Gems = 0;
            BattleBoosts = new Dictionary<int, int>();
            Items = new List<TreasureChest>();
            BattleFlags = new List<int>();
            Characters = new List<int>();
            BundleType = 0;
        }

        [ProtoMember(1)]
        public int Orbs { get; set; }
        [ProtoMember(2)]
        public int Gold { get; set; }
        [ProtoMember(3)]
        public int Gems { get; set; }
        [ProtoMember(4)]
        public Dictionary<int, int> BattleBoosts { get; set; }
        [ProtoMember(5)]
        public List<TreasureChest> Items { get; set; }
        [ProtoMember(6)]
        public List<int> BattleFlags { get; set; }
        [ProtoMember(7)]
        public List<int> Characters { get; set; }

        [ProtoMember(8)]
        public int BundleType { get; set; }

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

        /// <summary>
        /// The bundle's character: the first of Characters (0 for none); setting it makes it the
        /// only one.
        /// </summary>
        [ProtoIgnore]
        public int Character
        {
            // An ID of 0 reads the same as an empty list, so a first character of 0 cannot be told
            // apart from no character here.
            get { return Characters != null && Characters.Count > 0 ? Characters[0] : 0; }
            set { Characters = new List<int> { value }; }
        }

        /// <summary>
        /// The bundle's battle flag: the first of BattleFlags (0 for none); setting it makes it
        /// the only one.
        /// </summary>
        [ProtoIgnore]
        public int BattleFlag
        {
            get { return BattleFlags != null && BattleFlags.Count > 0 ? BattleFlags[0] : 0; }
            // Any flags after the first are dropped; setting 0 stores a one-entry list that still
            // reads back as 0.
            set { BattleFlags = new List<int> { value }; }
        }

    }
}
