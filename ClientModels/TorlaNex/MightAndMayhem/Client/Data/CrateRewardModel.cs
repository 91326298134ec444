/*
 * Counts standard and premium crates of items and of characters as public protobuf-net fields that
 * start at 0.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class CrateRewardModel
    {
        [ProtoMember(1)]
        public int StandardItemCrates = 0;
        [ProtoMember(2)]
        public int PremiumItemCrates = 0;
        [ProtoMember(3)]
        public int StandardCharacterCrates = 0;
        [ProtoMember(4)]
        public int PremiumCharacterCrates = 0;

        [ProtoIgnore]
        public bool IsEmpty
        {
            get
            {
                // True only when all four counts are exactly 0, so a count of 1, or even -1, in
                // any field makes it false.
                return StandardCharacterCrates == 0 &&
                    PremiumCharacterCrates == 0 &&
                    StandardItemCrates == 0 &&
                    PremiumItemCrates == 0;
            }
        }
    }
}
