using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Identifies the alliance by Guid, unlike the int AllianceId in the request model, so the two
    /// ids cannot be compared directly.
    /// </summary>
    [ProtoContractAttribute]
    public class AllianceMembershipAcceptanceModel
    {
        /// <summary>
        /// New alliance member account id
        /// </summary>
        [ProtoMemberAttribute(1)]
        public int AccountId { get; set; }


        /// <summary>
        /// Alliance id
        /// </summary>
        [ProtoMemberAttribute(2)]
        public Guid AllianceGuid { get; set; }


        /// <summary>
        /// Name of the alliance
        /// </summary>
        [ProtoMemberAttribute(3)]
        public string AllianceName { get; set; }


        /// <summary>
        /// The localization id of the alliance name.
        /// </summary>
        [ProtoMemberAttribute(4)]
        public int AllianceNameLanguageId { get; set; }
    }
}
