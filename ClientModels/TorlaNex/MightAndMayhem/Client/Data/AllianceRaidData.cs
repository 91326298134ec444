/*
 * Holds one raid's saved progress for protobuf-net: cooldown start, the encounter in progress,
 * completion flag, current stage, the completed encounter list and the chosen difficulty.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data {
    [ProtoContract]
    public class AllianceRaidData {
        [ProtoMember(1)]
        public int Id { get; set; }
        
        [ProtoMember(2)]
        public DateTime CooldownStartTime { get; set; }
        
        [ProtoMember(3)]
        public AllianceRaidEncounterData ActiveEncounter { get; set; }
        
        [ProtoMember(4)]
        public bool HasCompleted { get; set; }
        
        [ProtoMember(5)]
        public int CurrentStage { get; set; }
        
        [ProtoMember(7)]
        public List<int> CompletedEncounters { get; set; }
        
        [ProtoMember(8)]
        public int Difficulty { get; set; }

        /// <summary>
        /// Maps difficulty 1, 2 and 3 to three distinct ints and every other value, including 0 and
        /// negatives, to one shared fallback, so 4 and 0 both return 2138.
        /// </summary>
        public static int GetNameForDifficulty(int difficulty) {
            switch (difficulty) {
                case 1:
                    return 298;
                case 2:
                    return 299;
                case 3:
                    return 300;
                default:
                    return 2138;
            }
        }
    }
}
