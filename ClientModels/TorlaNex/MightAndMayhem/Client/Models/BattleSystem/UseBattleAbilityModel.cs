using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// A character's use of an ability on a target, sent to the server and relayed to the other
    /// side.
    /// </summary>
    [ProtoContract]
    public class UseBattleAbilityModel
    {
        [ProtoMember(1)]
        public int SourceID { get; set; }

        [ProtoMember(2)]
        public int AbilityID { get; set; }

        [ProtoMember(3)]
        public int TargetID { get; set; }
    }
}
