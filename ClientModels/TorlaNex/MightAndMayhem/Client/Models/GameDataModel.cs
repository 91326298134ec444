/*
 * Bundles the game's static catalogue into one protobuf-net message: characters, abilities,
 * missions, shop, alliance and event definitions, plus season and event timings. Only properties
 * tagged ProtoMember travel on the wire. The untagged cross-reference lists, Evolutions,
 * MissionTeams, Sales and AllianceRaidDifficulties stay in memory only. protobuf-net runs the
 * parameterless constructor when deserializing, so each collection starts as an empty, non-null
 * list before received entries are added. The date and time spans start at their MinValue markers.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using TorlaNex.MightAndMayhem.Client.Data;

    [ProtoContract()]
    public class GameDataModel
    {
        /// <summary>
        /// Tag 1. protobuf-net omits a zero int by default, so a sender value of 0 is not written,
        /// and the receiver keeps the constructor's 1.
        /// </summary>
        [ProtoMember(1)]
        public int Version { get; set; }

        /// <summary>
        /// Tags 3, 6, 7, 11 and 13 are unused in this contract; each tag must stay unique because
        /// the tag, not the name, identifies a field on the wire.
        /// </summary>
        [ProtoMember(2)]
        public List<TorlaNex.MightAndMayhem.Client.Data.Character> Characters { get; set; }

        [ProtoMember(4)]
        public List<TorlaNex.MightAndMayhem.Client.Data.Ability> Abilities { get; set; }

        [ProtoMember(5)]
        public List<TorlaNex.MightAndMayhem.Client.Data.AbilityEffect> AbilityEffects { get; set; }

        /// <summary>
        /// Has no ProtoMember, so this list is never serialized; on a deserialized instance it is
        /// empty from the constructor and must be filled locally.
        /// </summary>
        public List<IntXrefModel> AbilityEffectXref { get; set; }

        /// <summary>
        /// The only collection held as a dictionary; it is also untagged, so it is built in memory
        /// and absent from any received copy.
        /// </summary>
        public Dictionary<int, TorlaNex.MightAndMayhem.Client.Data.Evolution> Evolutions { get; set; }

        public List<IntXrefModel> EvolutionAbilities { get; set; }

        [ProtoMember(8)]
        public List<TorlaNex.MightAndMayhem.Client.Data.Region> Regions { get; set; }

        [ProtoMember(9)]
        public List<TorlaNex.MightAndMayhem.Client.Data.Zone> Zones { get; set; }

        [ProtoMember(10)]
        public List<TorlaNex.MightAndMayhem.Client.Data.Mission> Missions { get; set; }

        /// <summary>
        /// Also untagged, so mission team data is not part of the serialized message.
        /// </summary>
        public List<TeamModel> MissionTeams { get; set; }

        [ProtoMember(12)]
        public List<TorlaNex.MightAndMayhem.Client.Data.TargetingMethod> TargetMethods { get; set; }

        [ProtoMember(14)]
        public List<TorlaNex.MightAndMayhem.Client.Data.GameAssetInfo> AssetManifest { get; set; }

        [ProtoMember(15)]
        public List<TorlaNex.MightAndMayhem.Client.Models.CurrencyTypeModel> Currencies { get; set; }

        [ProtoMember(16)]
        public List<TorlaNex.MightAndMayhem.Client.Data.BattleBoost> BattleBoosts { get; set; }

        [ProtoMember(17)]
        public List<TorlaNex.MightAndMayhem.Client.Data.Item> Items { get; set; }

        [ProtoMember(18)]
        public List<TorlaNex.MightAndMayhem.Client.Data.BattleFlag> BattleFlags { get; set; }

        [ProtoMember(19)]
        public List<TorlaNex.MightAndMayhem.Client.Models.DailyReward> DailyRewards { get; set; }

        [ProtoMember(20)]
        public List<TorlaNex.MightAndMayhem.Client.Data.Achievement> Achievements { get; set; }

        [ProtoMember(21)]
        public List<TorlaNex.MightAndMayhem.Client.Data.ShopProduct> Products { get; set; }

        [ProtoMember(22)]
        public List<TorlaNex.MightAndMayhem.Client.Data.EmotePackage> EmotePackages { get; set; }

        [ProtoMember(23)]
        public List<TorlaNex.MightAndMayhem.Client.Data.CharacterSkin> CharacterSkins { get; set; }

        [ProtoMember(24)]
        public List<TorlaNex.MightAndMayhem.Client.Data.WorldEvent> WorldEvents { get; set; }

        [ProtoMember(25)]
        public List<TorlaNex.MightAndMayhem.Client.Data.DailyQuest> DailyQuests { get; set; }

        [ProtoMember(26)]
        public List<TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement> AllianceAchievements { get; set; }

        [ProtoMember(27)]
        public List<TorlaNex.MightAndMayhem.Client.Data.AllianceBoost> AllianceBoosts { get; set; }

        [ProtoMember(28)]
        public List<TorlaNex.MightAndMayhem.Client.Data.AllianceRaid> AllianceRaids { get; set; }
        
        [ProtoMember(29)]
        public List<TorlaNex.MightAndMayhem.Client.Data.AllianceRaidEncounter> AllianceRaidEncounters { get; set; }
        
        [ProtoMember(30)]
        public List<TorlaNex.MightAndMayhem.Client.Data.AllianceFlagIcon> AllianceFlagIcons { get; set; }
        
        /// <summary>
        /// Defaults to DateTime.MinValue, which marks the season end as not set; code comparing
        /// dates against it needs to treat that value separately.
        /// </summary>
        [ProtoMember(31)]
        public DateTime ArenaTournamentSeasonEndDate { get; set; }

        /// <summary>
        /// TimeSpan.MinValue is the unset marker here. It is negative, so negating it throws
        /// OverflowException, and adding it to the current date throws ArgumentOutOfRangeException.
        /// </summary>
        [ProtoMember(32)]
        public TimeSpan ArenaTournamentSeasonDuration { get; set; }
        
        [ProtoMember(33)]
        public List<Language> Languages { get; set; }
        
        [ProtoMember(34)]
        public List<ShopBundle> ShopBundles { get; set; }


        /// <summary>
        /// Like the arena duration, this starts at TimeSpan.MinValue and keeps it unless a sender
        /// supplies a real span.
        /// </summary>
        [ProtoMember(35)]
        public TimeSpan WorldEventDuration { get; set; }

        [ProtoMember(36)]
        public TimeSpan WorldEventDowntimeDuration { get; set; }

        /// <summary>
        /// These five xref lists, Sales and AllianceRaidDifficulties carry no ProtoMember, so they
        /// exist only in memory and are empty on a freshly deserialized instance.
        /// </summary>
        public List<IntXrefModel> WorldEventTeamCharactersXref { get; set; }
        public List<IntXrefModel> AllianceRaidEncounterCharacterXRefs { get; set; }
        public List<IntXrefModel> AllianceRaidEncounterItemLootTableXRefs { get; set; }
        public List<IntXrefModel> AllianceRaidEncounterBoostLootTableXRefs { get; set; }
        public List<IntXrefModel> AllianceRaidEncounterHordeCharacterXRefs { get; set; }
        public List<TorlaNex.MightAndMayhem.Client.Data.Sale> Sales { get; set; }
        public List<TorlaNex.MightAndMayhem.Client.Data.AllianceRaidDifficulty> AllianceRaidDifficulties { get; set; }

        /// <summary>
        /// Creates every collection up front so callers and protobuf-net can add entries without
        /// null checks; protobuf-net appends incoming list items to these instances rather than
        /// replacing them.
        /// </summary>
        public GameDataModel()
        {
            Version = 1;
            Characters = new List<TorlaNex.MightAndMayhem.Client.Data.Character>();
            Abilities = new List<TorlaNex.MightAndMayhem.Client.Data.Ability>();
            AbilityEffects = new List<TorlaNex.MightAndMayhem.Client.Data.AbilityEffect>();
            Evolutions = new Dictionary<int, Client.Data.Evolution>();
            EvolutionAbilities = new List<IntXrefModel>();
            AbilityEffectXref = new List<IntXrefModel>();
            Missions = new List<TorlaNex.MightAndMayhem.Client.Data.Mission>();
            Regions = new List<TorlaNex.MightAndMayhem.Client.Data.Region>();
            MissionTeams = new List<TeamModel>();
            TargetMethods = new List<TorlaNex.MightAndMayhem.Client.Data.TargetingMethod>();
            Zones = new List<TorlaNex.MightAndMayhem.Client.Data.Zone>();
            AssetManifest = new List<Data.GameAssetInfo>();
            Currencies = new List<CurrencyTypeModel>();
            BattleBoosts = new List<TorlaNex.MightAndMayhem.Client.Data.BattleBoost>();
            Items = new List<TorlaNex.MightAndMayhem.Client.Data.Item>();
            BattleFlags = new List<TorlaNex.MightAndMayhem.Client.Data.BattleFlag>();
            DailyRewards = new List<DailyReward>();
            Achievements = new List<TorlaNex.MightAndMayhem.Client.Data.Achievement>();
            Products = new List<TorlaNex.MightAndMayhem.Client.Data.ShopProduct>();
            EmotePackages = new List<TorlaNex.MightAndMayhem.Client.Data.EmotePackage>();
            CharacterSkins = new List<TorlaNex.MightAndMayhem.Client.Data.CharacterSkin>();
            WorldEvents = new List<TorlaNex.MightAndMayhem.Client.Data.WorldEvent>();
            WorldEventTeamCharactersXref = new List<IntXrefModel>();
            DailyQuests = new List<TorlaNex.MightAndMayhem.Client.Data.DailyQuest>();
            AllianceAchievements = new List<TorlaNex.MightAndMayhem.Client.Data.AllianceAchievement>();
            AllianceBoosts = new List<TorlaNex.MightAndMayhem.Client.Data.AllianceBoost>();
            AllianceRaids = new List<TorlaNex.MightAndMayhem.Client.Data.AllianceRaid>();
            AllianceRaidEncounters = new List<Data.AllianceRaidEncounter>();
            AllianceRaidEncounterCharacterXRefs = new List<IntXrefModel>();
            AllianceRaidEncounterItemLootTableXRefs = new List<IntXrefModel>();
            AllianceRaidEncounterBoostLootTableXRefs = new List<IntXrefModel>();
            AllianceRaidEncounterHordeCharacterXRefs = new List<IntXrefModel>();
            AllianceFlagIcons = new List<Data.AllianceFlagIcon>();
            Sales = new List<TorlaNex.MightAndMayhem.Client.Data.Sale>();
            AllianceRaidDifficulties = new List<TorlaNex.MightAndMayhem.Client.Data.AllianceRaidDifficulty>();
            // MinValue on the date and on the three spans acts as a not-set marker, since these
            // value types cannot be null.
            ArenaTournamentSeasonEndDate = DateTime.MinValue;
            ArenaTournamentSeasonDuration = TimeSpan.MinValue;
            // None of these assignments depends on another, so their order has no effect.
            ShopBundles = new List<TorlaNex.MightAndMayhem.Client.Data.ShopBundle>();
            Languages = new List<Language>();
            WorldEventDuration = TimeSpan.MinValue;
            WorldEventDowntimeDuration = TimeSpan.MinValue;
        }
    }
}
