using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// The characters one account brings to a battle.
    /// </summary>
    [ProtoContract]
    public class BattleTeamModel
    {
        /// <summary>
        /// Account id of the team's owner.
        /// </summary>
        [ProtoMember(1)]
        public int Owner { get; set; }

        [ProtoMember(2)]
        public List<BattleCharacterModel> Characters { get; set; }

        /// <summary>
        /// How many characters may fight at once.
        /// </summary>
        [ProtoMember(3)]
        public int MaximumActiveCharacters { get; set; }

        /// <summary>
        /// Horde characters still to come in a horde battle.
        /// </summary>
        [ProtoMember(4)]
        public int HordeCounter { get; set; }

        public BattleTeamModel()
        {
            Characters = new List<BattleCharacterModel>();
        }
    }
}
