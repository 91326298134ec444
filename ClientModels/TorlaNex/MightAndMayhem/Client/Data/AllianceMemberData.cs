using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Alliance roster entry. BattleFlag is an asset index, while NameLanguageId is a localization
    /// key.
    /// </summary>
    [ProtoContractAttribute]
    public class AllianceMemberData
    {
        // account id
        [ProtoMemberAttribute(1)]
        public int AccountId { get; set; }

        // alliance rank of the member
        [ProtoMemberAttribute(2)]
        public AllianceRanks Rank { get; set; }

        // member's name
        [ProtoMemberAttribute(3)]
        public string Name { get; set; }

        // member's trophy count
        [ProtoMemberAttribute(4)]
        public int TrophyCount { get; set; }

        // true if the player is currently logged in
        [ProtoMemberAttribute(5)]
        public bool IsOnline { get; set; }

        // index to the battle background flag asset
        [ProtoMemberAttribute(6)]
        public int BattleFlag { get; set; }

        // gem contributions
        [ProtoMemberAttribute(7)]
        public int GemContributions { get; set; }

        // gold contributions
        [ProtoMemberAttribute(8)]
        public int GoldContributions { get; set; }

        // member's name localization key
        [ProtoMemberAttribute(9)]
        public int NameLanguageId { get; set; }


        /// <summary>
        /// Returns the language key for a rank's display name. Changing a key changes the text
        /// shown for that rank.
        /// </summary>
        public static int GetLocalizationKeyForRank(AllianceRanks rank)
        {
            switch(rank)
            {
                case AllianceRanks.Captain: return 4903;
                case AllianceRanks.Leader: return 4904;
                case AllianceRanks.Member: return 4905;
                // Returns 0 for any rank not listed, including ranks added to AllianceRanks later.
                default: return 0;
            }
        }


        /// <summary>
        /// Instance shortcut that passes this member's Rank.
        /// </summary>
        public int GetLocalizationKeyForRank()
        {
            return GetLocalizationKeyForRank(Rank);
        }
    }
}
