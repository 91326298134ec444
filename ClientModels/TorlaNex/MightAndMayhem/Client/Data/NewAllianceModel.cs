/*
 * Carries the name, flag and name localization id of a new alliance, serialized under protobuf
 * tags 1 to 3.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContractAttribute]
    public class NewAllianceModel
    {
        [ProtoMemberAttribute(1)]
        public string Name { get; set; }

        
        [ProtoMemberAttribute(2)]
        public AllianceFlagData Flag { get; set; }


        [ProtoMemberAttribute(3)]
        public int NameLanguageId { get; set; }
    }
}
