/*
 * Defines one raid encounter for protobuf-net: duration and horde size, character and horde
 * character lists of ints, banner, environment and flag ids, map position, two loot tables, battle
 * and chest types, and text ids. RaidId is a plain int, and nothing here checks it against an
 * AllianceRaid.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace TorlaNex.MightAndMayhem.Client.Data {
    [ProtoContract]
    public class AllianceRaidEncounter {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(6)]
        public int Duration { get; set; }

        [ProtoMember(7)]
        public int HordeSize { get; set; }

        [ProtoMember(8)]
        public List<int> Characters { get; set; }

        [ProtoMember(9)]
        public List<int> HordeCharacters { get; set; }

        [ProtoMember(10)]
        public int BannerId { get; set; }

        [ProtoMember(11)]
        public int BannerAtlasId { get; set; }

        [ProtoMember(12)]
        public int EnvironmentId { get; set; }

        [ProtoMember(13)]
        public string EnvironmentPrefab { get; set; }

        [ProtoMember(14)]
        public int BattleFlagId { get; set; }

        [ProtoMember(15)]
        public int ProgressionOrder { get; set; }

        /// <summary>
        /// Item loot and battle boost loot share an element type but use separate fields 16 and 17,
        /// so swapping the numbers would swap the tables in stored data.
        /// </summary>
        [ProtoMember(16)]
        public List<AllianceLootTableData> ItemLootTable { get; set; }

        [ProtoMember(17)]
        public List<AllianceLootTableData> BattleBoostLootTable { get; set; }

        /// <summary>
        /// Both enums are written as their numeric values, so changing an enum member's number
        /// changes what stored encounters read back as.
        /// </summary>
        [ProtoMember(18)]
        public BattleTypes BattleType { get; set; }

        [ProtoMember(19)]
        public ChestTypes RewardChestType { get; set; }

        [ProtoMember(20)]
        public int LocaleX { get; set; }

        [ProtoMember(21)]
        public int LocaleY { get; set; }

        [ProtoMember(22)]
        public int RaidId { get; set; }
        
        [ProtoMember(23)]
        public int NameId { get; set; }
        
        [ProtoMember(24)]
        public int DescriptionId { get; set; }
        
        [ProtoMember(25)]
        public int ObjectiveId { get; set; }
        
        [ProtoMember(26)]
        public int ProgressPrefixId { get; set; }
    }
}
