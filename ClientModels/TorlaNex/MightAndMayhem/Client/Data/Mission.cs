/*
 * Holds one mission as a protobuf-net contract, where each numbered member is read and written
 * under a fixed wire tag. Missions point to other missions through ID lists of prerequisites and
 * unlocks, and carry a team of characters and an int per character type. Two client-side fields
 * are marked ProtoIgnore and never travel with the mission.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class Mission
    {
        /// <summary>
        /// IsHidden and HiddenMission are skipped by serialization, so they hold only what the
        /// client sets locally and start as false and zero.
        /// </summary>
        [ProtoIgnore]
        public bool IsHidden = false;
        [ProtoIgnore]
        public int HiddenMission;

        [ProtoMember(1)]
        public int ID { get; set; }
        [ProtoMember(2)]
        public MissionTypes MissionType { get; set; }
        [ProtoMember(3)]
        public string Name { get; set; }
        [ProtoMember(5)]
        public int ZoneID { get; set; }
        [ProtoMember(6)]
        public int MissionLevel { get; set; }
        [ProtoMember(7)]
        public int LocaleX { get; set; }
        [ProtoMember(8)]
        public int LocaleY { get; set; }
        [ProtoMember(9)]
        public List<CharacterData> Team { get; set; }
        [ProtoMember(10)]
        public List<int> UnlockedMissionIDs { get; set; }
        [ProtoMember(11)]
        public List<int> PrereqMissionIDs { get; set; }
        [ProtoMember(12)]
        public Dictionary<CharacterTypes, int> Suggestions { get; set; }
        [ProtoMember(13)]
        public int RegionAtlasID { get; set; }
        [ProtoMember(14)] 
        public int RegionBannerID { get; set; }
        [ProtoMember(15)] 
        public int BattleFlagId { get; set; }

        [ProtoMember(17)]
        public string PrefabName { get; set; }

        [ProtoMember(19)]
        public int Version { get; set; }

        [ProtoMember(20)]
        public int NameId { get; set; }
        [ProtoMember(21)]
        public int DescriptionId { get; set; }

        /// <summary>
        /// Creating the four collections here means a new mission holds empty collections, not
        /// null, until entries are added.
        /// </summary>
        public Mission()
        {
            UnlockedMissionIDs = new List<int>();
            PrereqMissionIDs = new List<int>();
            Suggestions = new Dictionary<CharacterTypes, int>();
            Team = new List<CharacterData>();
        }
    }
}
