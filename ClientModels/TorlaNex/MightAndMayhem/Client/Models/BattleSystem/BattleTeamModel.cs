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

        [ProtoMember(5)]
        public TeamRoles Role { get; set; }

        /// <summary>
        /// Characters the team's characters were before a transform; null until the first one.
        /// </summary>
        [ProtoMember(6)]
        public List<BattleCharacterModel> Transforms { get; set; }

        public BattleTeamModel()
        {
            Characters = new List<BattleCharacterModel>();
        }

        /// <summary>
        /// Average power of the team's characters, rounded down; 0 for an empty team.
        /// </summary>
        [ProtoIgnore]
        public int TeamPowerRating
        {
            get
            {
                int count = 0;
                float power = 0;
                if (Characters != null)
                {
                    foreach (BattleCharacterModel character in Characters)
                    {
                        if (character == null)
                            continue;
                        power += character.Power;
                        count++;
                    }
                }
                return count == 0 ? 0 : (int)(power / count);
            }
        }

        /// <summary>
        /// Number of the team's characters that are not dead.
        /// </summary>
        public int GetLivingMembers()
        {
            int count = 0;
            if (Characters != null)
            {
                foreach (BattleCharacterModel character in Characters)
                {
                    if (character != null && !character.IsDead)
                        count++;
                }
            }
            return count;
        }
    }
}
