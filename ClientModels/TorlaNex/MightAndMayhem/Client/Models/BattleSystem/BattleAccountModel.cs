using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// One side of a battle: the account, its team and what it brings along.
    /// </summary>
    [ProtoContract]
    public class BattleAccountModel
    {
        [ProtoMember(1)]
        public int ID { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int NameLanguageId { get; set; }

        [ProtoMember(4)]
        public BattleTeamModel Team { get; set; }

        [ProtoMember(5)]
        public int BattleFlagID { get; set; }

        [ProtoMember(6)]
        public int BattleBoostID { get; set; }

        [ProtoMember(7)]
        public int Trophies { get; set; }

        /// <summary>
        /// Accounts with the same AllyId fight on the same side.
        /// </summary>
        [ProtoMember(8)]
        public int AllyId { get; set; }

        [ProtoMember(9)]
        public bool IsBot { get; set; }

        [ProtoMember(10)]
        public AITypes AIType { get; set; }

        [ProtoMember(11)]
        public bool BattleBoostConsumed { get; set; }

        /// <summary>
        /// Deep copy: the team and its characters are copied, not shared.
        /// </summary>
        public BattleAccountModel Duplicate()
        {
            BattleAccountModel clone = (BattleAccountModel)this.MemberwiseClone();
            if (Team != null)
            {
                clone.Team = new BattleTeamModel();
                clone.Team.Owner = Team.Owner;
                clone.Team.MaximumActiveCharacters = Team.MaximumActiveCharacters;
                clone.Team.HordeCounter = Team.HordeCounter;
                clone.Team.Role = Team.Role;
                clone.Team.Transforms = Team.Transforms == null ? null : new List<BattleCharacterModel>(Team.Transforms);
                if (Team.Characters == null)
                    clone.Team.Characters = null;
                else
                    foreach (BattleCharacterModel character in Team.Characters)
                        clone.Team.Characters.Add(character == null ? null : character.Duplicate());
            }
            return clone;
        }
    }
}
