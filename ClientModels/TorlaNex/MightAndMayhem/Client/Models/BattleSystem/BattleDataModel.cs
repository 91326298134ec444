using System;
using System.Collections.Generic;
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

        [ProtoMember(6)]
        public int MissionID { get; set; }

        /// <summary>
        /// Account id of the side whose turn it is.
        /// </summary>
        [ProtoMember(7)]
        public int ActiveTeamId { get; set; }

        [ProtoMember(8)]
        public int CurrentRoundNumber { get; set; }

        /// <summary>
        /// Difficulty of a mission battle (1 is the first).
        /// </summary>
        [ProtoMember(9)]
        public int Difficulty { get; set; }

        /// <summary>
        /// True when each turn is timed.
        /// </summary>
        [ProtoMember(10)]
        public bool HasShotClock { get; set; }

        /// <summary>
        /// AP each side has before its first round (a sandbox battle's own rules).
        /// </summary>
        [ProtoMember(11, IsRequired = true)]
        public int StartingAP { get; set; }

        [ProtoMember(12, IsRequired = true)]
        public int APPerRound { get; set; }

        /// <summary>
        /// Most AP a side may hold; 0 is no limit.
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public int APLimit { get; set; }

        /// <summary>
        /// A battle's AP rules are 1 AP a round from 0, at most 10, unless it names its own.
        /// </summary>
        public BattleDataModel()
        {
            APPerRound = 1;
            APLimit = 10;
        }

        /// <summary>
        /// Both sides keyed by account id; a new dictionary on each read.
        /// </summary>
        [ProtoIgnore]
        public Dictionary<int, BattleAccountModel> Players
        {
            get
            {
                Dictionary<int, BattleAccountModel> players = new Dictionary<int, BattleAccountModel>();
                if (Player1 != null)
                    players[Player1.ID] = Player1;
                if (Player2 != null)
                    players[Player2.ID] = Player2;
                return players;
            }
        }

        /// <summary>
        /// The side of the given account; null when neither is.
        /// </summary>
        public BattleAccountModel GetAccountModel(int accountId)
        {
            if (Player1 != null && Player1.ID == accountId)
                return Player1;
            if (Player2 != null && Player2.ID == accountId)
                return Player2;
            return null;
        }
    }
}
