using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// An alliance's flag: three icon ids, each with its tint (colour components).
    /// </summary>
    [ProtoContract]
    public class AllianceFlagData
    {
        [ProtoMember(1)]
        public int PrimaryId { get; set; }

        [ProtoMember(2)]
        public int SecondaryId { get; set; }

        [ProtoMember(3)]
        public int TertiaryId { get; set; }

        [ProtoMember(4)]
        public float[] PrimaryTint { get; set; }

        [ProtoMember(5)]
        public float[] SecondaryTint { get; set; }

        [ProtoMember(6)]
        public float[] TertiaryTint { get; set; }
    }
}
