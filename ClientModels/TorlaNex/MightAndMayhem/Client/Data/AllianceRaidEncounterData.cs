/*
 * Tracks the live state of one raid encounter for protobuf-net: horde counter and level, start
 * time, active and horde character models, start, completion and reward flags, per-member
 * contributions, revives and reconnects keyed by int, and named timers.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace TorlaNex.MightAndMayhem.Client.Data {
    [ProtoContract]
    public class AllianceRaidEncounterData {
        /// <summary>
        /// Sets the three flags to false, which is their default anyway, and leaves every list and
        /// dictionary null until assigned or filled by deserialization.
        /// </summary>
        public AllianceRaidEncounterData() {
            HasCompleted = false;
            HasStarted = false;
            RewardsAllocated = false;
        }

        [ProtoMember(1)]
        public int Id { get; set; }
        
        [ProtoMember(2)]
        public int HordeCounter { get; set; }
        
        [ProtoMember(3)]
        public DateTime StartTime { get; set; }
        
        [ProtoMember(4)]
        public List<BattleCharacterModel> ActiveCharacters { get; set; }
        
        [ProtoMember(5)]
        public bool HasCompleted { get; set; }
        
        /// <summary>
        /// Keys are ints and values are floats; nothing here limits their range or their sum.
        /// </summary>
        [ProtoMember(6)]
        public Dictionary<int, float> MemberContributions { get; set; }

        [ProtoMember(7)]
        public bool HasStarted { get; set; }

        [ProtoMember(8)]
        public Dictionary<string, DateTime> CustomTimers { get; set; }

        [ProtoMember(9)]
        public int MaxActiveCharacters { get; set; }
        
        [ProtoMember(10)]
        public int HordeLevel { get; set; }
        
        [ProtoMember(11)]
        public List<BattleCharacterModel> HordeCharacterData { get; set; }
        
        [ProtoMember(12)]
        public bool RewardsAllocated { get; set; }
        
        [ProtoMember(14)]
        public int Difficulty { get; set; }

        [ProtoMember(15)]
        public Dictionary<int, int> Reconnects { get; set; }

        [ProtoMember(16)]
        public Dictionary<int, int> MemberRevives { get; set; }
    }
}
