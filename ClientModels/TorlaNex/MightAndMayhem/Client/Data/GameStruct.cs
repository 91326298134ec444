/*
 * Declares the catalogue's wire contract: a version number plus one dictionary per table, each
 * under a fixed protobuf tag. protobuf-net writes each dictionary as repeated key/value entries
 * under that tag, so the tag, not the property name, marks the table on the wire. Most tables are
 * keyed by an int id; targeting methods and currencies are keyed by their enums.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// The game's catalogue as the client stores and loads it: each table keyed by its id. The
    /// server sends it serialized and BZip2-compressed. A table with no entries arrives as null.
    /// </summary>
    [ProtoContract]
    public class GameStruct
    {
        /// <summary>
        /// A plain int written as a varint; protobuf-net by default leaves out a zero value when
        /// writing, so a version of 0 is not sent at all.
        /// </summary>
        [ProtoMember(1)]
        public int Version { get; set; }

        /// <summary>
        /// Because an empty table arrives as null, code that reads this or any other table must
        /// check for null before a lookup or enumeration.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, Character> _Characters { get; set; }

        [ProtoMember(3)]
        public Dictionary<int, Ability> _Abilities { get; set; }

        [ProtoMember(4)]
        public Dictionary<int, AbilityEffect> _AbilityEffects { get; set; }

        [ProtoMember(5)]
        public Dictionary<int, Region> _Regions { get; set; }

        [ProtoMember(6)]
        public Dictionary<int, Zone> _Zones { get; set; }

        [ProtoMember(7)]
        public Dictionary<int, Mission> _Missions { get; set; }

        /// <summary>
        /// The key is the enum value itself; protobuf-net writes an enum key as its underlying
        /// integer, so renumbering a TargetingMethods member changes which entry a stored key
        /// points to.
        /// </summary>
        [ProtoMember(8)]
        public Dictionary<TargetingMethods, TargetingMethod> _TargetingMethods { get; set; }

        [ProtoMember(9)]
        public Dictionary<int, GameAssetInfo> _AssetManifest { get; set; }

        /// <summary>
        /// Keyed by CurrencyTypes in the same way, so its enum numbers must also stay stable.
        /// </summary>
        [ProtoMember(10)]
        public Dictionary<CurrencyTypes, CurrencyTypeModel> _Currencies { get; set; }

        [ProtoMember(11)]
        public Dictionary<int, BattleBoost> _BattleBoosts { get; set; }

        [ProtoMember(12)]
        public Dictionary<int, Item> _Items { get; set; }

        [ProtoMember(13)]
        public Dictionary<int, BattleFlag> _BattleFlags { get; set; }

        [ProtoMember(14)]
        public Dictionary<int, DailyReward> _DailyRewards { get; set; }

        [ProtoMember(15)]
        public Dictionary<int, Achievement> _Achievements { get; set; }

        [ProtoMember(16)]
        public Dictionary<int, AnalyticData> _Analytics { get; set; }

        [ProtoMember(17)]
        public Dictionary<int, ShopProduct> _ShopProducts { get; set; }

        [ProtoMember(18)]
        public Dictionary<int, EmotePackage> _EmotePackages { get; set; }

        [ProtoMember(19)]
        public Dictionary<int, SkinPackage> _SkinPackages { get; set; }

        [ProtoMember(20)]
        public Dictionary<int, WorldEvent> _WorldEvents { get; set; }

        [ProtoMember(21)]
        public Dictionary<int, DailyQuest> _DailyQuests { get; set; }

        [ProtoMember(22)]
        public Dictionary<int, AllianceAchievement> _AllianceAchievements { get; set; }

        [ProtoMember(23)]
        public Dictionary<int, AllianceBoost> _AllianceBoosts { get; set; }

        [ProtoMember(24)]
        public Dictionary<int, AllianceRaid> _AllianceRaids { get; set; }

        [ProtoMember(25)]
        public Dictionary<int, AllianceRaidEncounter> _AllianceRaidEncounters { get; set; }

        [ProtoMember(26)]
        public Dictionary<int, AllianceFlagIcon> _AllianceFlagIcons { get; set; }

        [ProtoMember(27)]
        public Dictionary<int, Sale> _Sales { get; set; }

        [ProtoMember(28)]
        public Dictionary<int, Language> _Languages { get; set; }

        /// <summary>
        /// Shop bundles keyed by BundleType.
        /// </summary>
        [ProtoMember(29)]
        public Dictionary<int, ShopBundle> _ShopBundles { get; set; }
    }
}
