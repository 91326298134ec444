/*
 * Describes one reward passed from a sender account to a recipient, as a protobuf-net contract
 * whose member numbers 1 to 6 identify each field when serialized.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class AccountReward
    {
        [ProtoMember(1)]
        public long RewardID { get; set; }

        [ProtoMember(2)]
        public int SenderID { get; set; }

        [ProtoMember(3)]
        public string SenderName { get; set; }

        [ProtoMember(4)]
        public int RecipientID { get; set; }

        [ProtoMember(5)]
        public AccountRewardConditions RewardCondition { get; set; }

        [ProtoMember(6)]
        public int SenderNameLanguageId { get; set; }
    }
}
