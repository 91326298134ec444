/*
 * Holds one achievement definition as a protobuf-net contract: an id, per-rank arrays, icon and
 * atlas ids, an enabled flag, and name and description ids, each read and written through a
 * property over a private field.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class Achievement
    {
        #region Fields

        private int _id;
        /// <summary>
        /// Ranks, Rewards and Descriptions are separate arrays that stay null until set, and
        /// nothing here keeps their lengths equal.
        /// </summary>
        private int[] _ranks;
        private int[] _rewards;
        private int _iconID;
        private int _iconAtlasID;
        private bool _enabled;
        private int _nameId;
        private int[] _descriptions;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Tag numbers, not property names, identify fields in serialized data, so changing one
        /// breaks reading stored data; tags 2, 3 and 10 are not used here.
        /// </summary>
        [ProtoMember(1)]
        public int AchievementID
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(4)]
        public int[] Ranks
        {
            get { return _ranks; }
            set { _ranks = value; }
        }

        [ProtoMember(5)]
        public int[] Rewards
        {
            get { return _rewards; }
            set { _rewards = value; }
        }

        [ProtoMember(6)]
        public int IconID
        {
            get { return _iconID; }
            set { _iconID = value; }
        }

        [ProtoMember(7)]
        public int IconAtlasID
        {
            get { return _iconAtlasID; }
            set { _iconAtlasID = value; }
        }

        [ProtoMember(8)]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [ProtoMember(9)]
        public int NameId
        {
            get { return _nameId; }
            set { _nameId = value; }
        }

        [ProtoMember(11)]
        public int[] Descriptions
        {
            get { return _descriptions; }
            set { _descriptions = value; }
        }

        #endregion Properties
    }
}
