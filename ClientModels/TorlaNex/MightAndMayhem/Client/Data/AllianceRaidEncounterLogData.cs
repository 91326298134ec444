using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// One raid encounter run for an alliance. Both member maps are keyed by account id, the same
    /// id as AllianceMemberData.AccountId.
    /// </summary>
    [ProtoContractAttribute]
    public class AllianceRaidEncounterLogData
    {
        [ProtoMemberAttribute(1)]
        public Guid InstanceId { get; set; }


        [ProtoMemberAttribute(2)]
        public int EncounterId { get; set; }


        [ProtoMemberAttribute(3)]
        public int Difficulty { get; set; }


        [ProtoMemberAttribute(4)]
        public bool Victory { get; set; }


        /// <summary>
        /// EndTime minus StartTime gives the run length, e.g. 10:00:00 to 10:07:30 is 7.5 minutes.
        /// </summary>
        [ProtoMemberAttribute(5)]
        public DateTime StartTime { get; set; }


        [ProtoMemberAttribute(6)]
        public DateTime EndTime { get; set; }


        /// <summary>
        /// Damage contributed by each member of the alliance.
        /// The key is the member's account id, the value is the damage contributed.
        /// </summary>
        [ProtoMemberAttribute(7)]
        public Dictionary<int, float> MemberContributions { get; set; }


        /// <summary>
        /// Number of revives of each member of the alliance.
        /// The key is the member's account id, the value is the number of revives.
        /// </summary>
        [ProtoMemberAttribute(8)]
        public Dictionary<int, int> MemberRevives { get; set; }
    }
}
