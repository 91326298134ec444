/*
 * Protobuf message describing one account's leaderboard entry: account ID, display name and its
 * language ID, trophy count, a battle flag and three integer rank values. Each property only wraps
 * a private field. ProtoMember tags 1 to 8 fix the wire layout, so new members need fresh tags and
 * existing ones must keep theirs.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class LeaderboardAccountDataModel
    {
        private int _accountId;
        private string _displayName;
        private int _trophies;
        private int _activeBattleFlag;
        private int _rank;
        private int _denseRank;
        private int _percentileRank;
        private int _displayNameLanguageId;

        [ProtoMember(1)]
        public int AccountID
        {
            get { return _accountId; }
            set { _accountId = value; }
        }

        [ProtoMember(2)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [ProtoMember(3)]
        public int Trophies
        {
            get { return _trophies; }
            set { _trophies = value; }
        }

        /// <summary>
        /// Carried as an int rather than a bool, so values other than 0 and 1 survive the round
        /// trip.
        /// </summary>
        [ProtoMember(4)]
        public int ActiveBattleFlag
        {
            get { return _activeBattleFlag; }
            set { _activeBattleFlag = value; }
        }

        /// <summary>
        /// Rank, DenseRank and PercentileRank arrive as supplied by the sender, and nothing here
        /// computes or cross-checks them.
        /// </summary>
        [ProtoMember(5)]
        public int Rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        [ProtoMember(6)]
        public int DenseRank
        {
            get { return _denseRank; }
            set { _denseRank = value; }
        }

        [ProtoMember(7)]
        public int PercentileRank
        {
            get { return _percentileRank; }
            set { _percentileRank = value; }
        }

        [ProtoMember(8)]
        public int DisplayNameLanguageId
        {
            get { return _displayNameLanguageId; }
            set { _displayNameLanguageId = value; }
        }

    }
}
