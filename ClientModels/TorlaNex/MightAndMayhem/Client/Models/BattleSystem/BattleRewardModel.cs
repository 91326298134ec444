/*
 * Protobuf record tying a reward id to the treasure chest granted for it, under tags 1 and 2.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem {
    [ProtoContract]
    public class BattleRewardModel {
        [ProtoMember(1)] public int RewardId {get; set;}
        [ProtoMember(2)] public TreasureChest RewardChest {get; set;}
    }
}
