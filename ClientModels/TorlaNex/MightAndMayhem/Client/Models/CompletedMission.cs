/*
 * Records a finished mission and the stars earned at each difficulty; StarsEarned holds difficulty
 * 1 at index 0 and grows on demand when read or written.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class CompletedMission
    {
        [ProtoMember(1)]
        public int MissionID { get; set; }

        [ProtoMember(2)]
        public int CurrentDifficulty { get; set; }

        [ProtoMember(3)]
        public int DateCompleted { get; set; }

        [ProtoMember(4)]
        public List<int> StarsEarned { get; set; } = new List<int>();

        public int GetStarsForDifficulty(int difficulty)
        {
            int index = difficulty - 1;

            // Pads with zeros so even a read stays in range, for example difficulty 3 on an empty
            // list adds three zeros and returns 0; difficulty 0 or less still throws.
            while (StarsEarned.Count <= index)
                StarsEarned.Add(0);

            return StarsEarned[index];
        }

        public void SetStarsForDifficulty(int difficulty, int stars)
        {
            int index = difficulty - 1;

            while (StarsEarned.Count <= index)
                StarsEarned.Add(0);

            StarsEarned[index] = stars;
        }
    }
}
