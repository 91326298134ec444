using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// One loot entry of a raid encounter: the id of what drops and the difficulty it drops at.
    /// </summary>
    [ProtoContract]
    public class AllianceLootTableData
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public int Difficulty { get; set; }
    }
}
