/*
 * Holds one difficulty's Level and Cost for a raid, stored as a value in AllianceRaid.Difficulties
 * and returned by its GetRaidLevel and GetGoldCost.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data {
    [ProtoContract]
    public class AllianceRaidDifficulty {
        [ProtoMember(1)]
        public int RaidId { get; set; }
        
        [ProtoMember(2)]
        public int Difficulty { get; set; }
        
        [ProtoMember(3)]
        public int Level { get; set; }
        
        [ProtoMember(4)]
        public int Cost { get; set; }
    }
}
