/*
 * Holds a compact summary of one alliance as a protobuf-net contract: id, name, level, member
 * count, trophy total, flag and three rank values, each behind a property over a private field.
 * Every value is stored exactly as given, so the trophy total and member count are not derived
 * from member data, and no rank is computed in this class.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class AllianceListData
    {
        private int _allianceId;
        private string _name;
        private int _level;
        private int _memberCount;
        private int _trophies;
        private AllianceFlagData _flagData;

        /// <summary>
        /// Rank, DenseRank and PercentileRank are independent ints with no checked range or
        /// relation, and whatever builds the list must set all three.
        /// </summary>
        private int _rank;
        private int _denseRank;
        private int _percentileRank;

        private int _nameLanguageId;

        [ProtoMember(1)]
        public int AllianceId
        {
            get { return _allianceId; }
            set { _allianceId = value; }
        }

        [ProtoMember(2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(3)]
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        [ProtoMember(4)]
        public int MemberCount
        {
            get { return _memberCount; }
            set { _memberCount = value; }
        }

        [ProtoMember(5)]
        public int Trophies
        {
            get { return _trophies; }
            set { _trophies = value; }
        }

        [ProtoMember(6)]
        public AllianceFlagData FlagData
        {
            get { return _flagData; }
            set { _flagData = value; }
        }

        [ProtoMember(7)]
        public int Rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        [ProtoMember(8)]
        public int DenseRank
        {
            get { return _denseRank; }
            set { _denseRank = value; }
        }

        [ProtoMember(9)]
        public int PercentileRank
        {
            get { return _percentileRank; }
            set { _percentileRank = value; }
        }

        [ProtoMember(10)]
        public int NameLanguageId
        {
            get { return _nameLanguageId; }
            set { _nameLanguageId = value; }
        }
    }
}
