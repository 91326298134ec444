using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// A test battle set up by hand: both sides, the scene and the AP rules (see
    /// StartBattleRequestModel for a normal battle).
    /// </summary>
    [ProtoContract]
    public class SandboxBattleRequestModel
    {
        [ProtoMember(1)]
        public int MissionID { get; set; }

        [ProtoMember(2)]
        public int Difficulty { get; set; }

        [ProtoMember(3)]
        public string PrefabName { get; set; }

        [ProtoMember(4)]
        public int AssetBundleID { get; set; }

        [ProtoMember(5)]
        public int StartingAP { get; set; }

        [ProtoMember(6)]
        public int APPerRound { get; set; }

        [ProtoMember(7)]
        public int APLimit { get; set; }

        [ProtoMember(8)]
        public BattleAccountModel Player1 { get; set; }

        [ProtoMember(9)]
        public BattleAccountModel Player2 { get; set; }

        /// <summary>
        /// AP is capped at 10 unless a limit is set.
        /// </summary>
        public SandboxBattleRequestModel()
        {
            APLimit = 10;
        }
    }
}
