using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// What a battle is: its id, type, scene and the two sides.
    /// </summary>
    [ProtoContract]
    public class BattleDataModel
    {
        [ProtoMember(1)]
        public Guid BattleGuid { get; set; }

        [ProtoMember(2)]
        public BattleTypes BattleType { get; set; }

        /// <summary>
        /// Name of the battle scene's prefab.
        /// </summary>
        [ProtoMember(3)]
        public string PrefabName { get; set; }

        [ProtoMember(4)]
        public BattleAccountModel Player1 { get; set; }

        [ProtoMember(5)]
        public BattleAccountModel Player2 { get; set; }
    }
}
