/*
 * Pairs a redeemed AccountReward with the object it produced and the kind of reward, serialized
 * through protobuf-net.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class RedeemedAccountReward
    {
        [ProtoMember(1)]
        public AccountReward Reward { get; set; }

        [ProtoMember(2)]
        public int ObjectId { get; set; }

        [ProtoMember(3)]
        public AccountRewardTypes RewardType { get; set; }
    }
}
