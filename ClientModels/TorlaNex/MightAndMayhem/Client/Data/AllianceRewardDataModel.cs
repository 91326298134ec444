/*
 * Plain protobuf-net message for an alliance reward: a treasure chest, a crate reward and an
 * integer source id, each a get/set property under a fixed field tag.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class AllianceRewardDataModel
    {
        TreasureChest chest;
        /// <summary>
        /// Stays null when the incoming message has no field 2; the same holds for Crates and field
        /// 4.
        /// </summary>
        [ProtoMember(2)]
        public TreasureChest Chest
        {
            get { return chest; }
            set { chest = value; }
        }

        int sourceId;
        [ProtoMember(3)]
        public int SourceId
        {
            get { return sourceId; }
            set { sourceId = value; }
        }

        CrateRewardModel crates;
        [ProtoMember(4)]
        public CrateRewardModel Crates
        {
            get { return crates; }
            set { crates = value; }
        }


    }
}
