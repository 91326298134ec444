/*
 * Pairs a TreasureChest with a CrateRewardModel as one protobuf-net reward; either part may be
 * null, so check Crates before reading IsEmpty.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class RewardDataModel
    {
        private TreasureChest _chest;

        private CrateRewardModel _crates;

        [ProtoMember(1)]
        public TreasureChest Chest
        {
            get { return _chest; }
            set { _chest = value; }
        }

        [ProtoMember(2)]
        public CrateRewardModel Crates
        {
            get { return _crates; }
            set { _crates = value; }
        }

    }
}
