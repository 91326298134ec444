/*
 * Protobuf message for one leaderboard response, labelled with a LeaderboardTypes value and
 * carrying account entries in field 1 and alliance entries in field 3.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class LeaderboardDataModel
    {
        /// <summary>
        /// No constructor creates these lists, so both are null after construction, unlike the Ops
        /// lists of the operation request and response models.
        /// </summary>
        private List<LeaderboardAccountDataModel> _leaderboardAccounts;
        private LeaderboardTypes _leaderboardType;
        private List<AllianceListData> _leaderboardAlliances;

        [ProtoMember(1)]
        public List<LeaderboardAccountDataModel> LeaderboardAccounts
        {
            get { return _leaderboardAccounts; }
            set { _leaderboardAccounts = value; }
        }

        [ProtoMember(2)]
        public LeaderboardTypes LeaderboardType
        {
            get { return _leaderboardType; }
            set { _leaderboardType = value; }
        }

        [ProtoMember(3)]
        public List<AllianceListData> LeaderboardAlliances
        {
            get { return _leaderboardAlliances; }
            set { _leaderboardAlliances = value; }
        }
    }
}
