/*
 * Protobuf record of one team slot: team and mission ids, character id, evolution number, level,
 * unit count and position within the team, under tags 1 to 7.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class TeamModel {
        [ProtoMember(1)] public int TeamID { get; set; }
        [ProtoMember(2)] public int MissionID { get; set; }
        [ProtoMember(3)] public int CharacterID { get; set; }
        [ProtoMember(4)] public int EvolutionNumber { get; set; }
        [ProtoMember(5)] public int Level { get; set; }
        [ProtoMember(6)] public int UnitCount { get; set; }
        [ProtoMember(7)] public int TeamPosition { get; set; }
    }
}
