/*
 * Protobuf record of a candidate battle action: ability, source and target Guids, and a score.
 */
using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem {
    [ProtoContract]
    public class BattleOption {
        [ProtoMember(1)] public int AbilityId {get; set;}
        [ProtoMember(2)] public Guid SourceId {get; set;}
        [ProtoMember(3)] public Guid TargetId {get; set;}
        [ProtoMember(4)] public int Score {get; set;}

        public BattleOption() {}
        /// <summary>
        /// The two-argument form sets TargetId to Guid.Empty to mark an option with no target;
        /// Score stays 0 in every constructor.
        /// </summary>
        public BattleOption(int abilityId, Guid sourceId) {
            AbilityId = abilityId;
            SourceId = sourceId;
            TargetId = Guid.Empty;
        }
        public BattleOption(int abilityId, Guid sourceId, Guid targetId) {
            AbilityId = abilityId;
            SourceId = sourceId;
            TargetId = targetId;
        }
    }
}
