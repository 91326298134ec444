using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// Outcome of a battle as the player sees it, with each account's own results in Players.
    /// </summary>
    [ProtoContract]
    public class BattleResultsModel
    {
        [ProtoMember(1)]
        public Guid BattleGuid { get; set; }

        [ProtoMember(2)]
        public bool Victory { get; set; }

        [ProtoMember(3)]
        public int MissionID { get; set; }

        [ProtoMember(4)]
        public int Difficulty { get; set; }

        [ProtoMember(5)]
        public int Rounds { get; set; }

        /// <summary>
        /// Character ids of the player's characters that were defeated.
        /// </summary>
        [ProtoMember(6)]
        public List<int> PlayerLosses { get; set; }

        [ProtoMember(7)]
        public bool PlayerBoostConsumed { get; set; }

        [ProtoMember(8)]
        public int TrophyCount { get; set; }

        [ProtoMember(9)]
        public int BonusLoot { get; set; }

        /// <summary>
        /// Null when the battle paid no chest.
        /// </summary>
        [ProtoMember(10)]
        public TreasureChest RewardChest { get; set; }

        [ProtoMember(11)]
        public List<BattleResultsAccountModel> Players { get; set; }

        public BattleResultsModel()
        {
            PlayerLosses = new List<int>();
            Players = new List<BattleResultsAccountModel>();
        }

        /// <summary>
        /// The results of the given account; null when it has none.
        /// </summary>
        public BattleResultsAccountModel GetAccountModel(int accountId)
        {
            if (Players == null)
                return null;
            foreach (BattleResultsAccountModel account in Players)
            {
                if (account != null && account.Id == accountId)
                    return account;
            }
            return null;
        }
    }
}
