/*
 * Describes one map zone as a protobuf contract: its id, map type and region, the zone ids it
 * unlocks, mission ids and mission teams, two pairs of float coordinates, an asset bundle id and
 * ids for name, description and banner. The properties only read and write backing fields. The
 * parameterless constructor gives the two integer lists empty instances so callers can add to them
 * straight away, while the team list is left null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class Zone
    {
        #region Fields

        private int id;
        private MapTypes mapType;
        private int regionID;
        private List<int> unlockedZoneIDs;
        private List<int> missionIDs;
        /// <summary>
        /// Not created by the constructor, so it is null until a setter or deserialization supplies
        /// a list.
        /// </summary>
        private List<Character> missionTeams;
        private float localeX;
        private float localeY;
        private int gameAssetBundleID;
        private float chestPositionX;
        private float chestPositionY;
        private int nameId;
        private int descriptionId;
        private int bannerId;

        #endregion

        #region Properties

        [ProtoMember(1)]
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Tags jump from 1 to 4, leaving 2 and 3 unused by any member; giving either to a new
        /// member would make any data encoded with those tags decode into it.
        /// </summary>
        [ProtoMember(4)]
        public MapTypes MapType
        {
            get { return mapType; }
            set { mapType = value; }
        }

        [ProtoMember(5)]
        public int RegionID
        {
            get { return regionID; }
            set { regionID = value; }
        }

        [ProtoMember(6)]
        public List<int> UnlockedZoneIDs
        {
            get { return unlockedZoneIDs; }
            set { unlockedZoneIDs = value; }
        }

        [ProtoMember(7)]
        public List<int> MissionIDs
        {
            get { return missionIDs; }
            set { missionIDs = value; }
        }

        [ProtoMember(8)]
        public List<Character> MissionTeams
        {
            get { return missionTeams; }
            set { missionTeams = value; }
        }

        /// <summary>
        /// LocaleX and LocaleY are separate float members under tags 9 and 10, so a position is
        /// only complete when both are read together; the same holds for the chest pair under tags
        /// 12 and 13.
        /// </summary>
        [ProtoMember(9)]
        public float LocaleX
        {
            get { return localeX; }
            set { localeX = value; }
        }

        [ProtoMember(10)]
        public float LocaleY
        {
            get { return localeY; }
            set { localeY = value; }
        }

        [ProtoMember(11)]
        public int GameAssetBundleID
        {
            get { return gameAssetBundleID; }
            set { gameAssetBundleID = value; }
        }

        [ProtoMember(12)]
        public float ChestPositionX
        {
            get { return chestPositionX; }
            set { chestPositionX = value; }
        }

        [ProtoMember(13)]
        public float ChestPositionY
        {
            get { return chestPositionY; }
            set { chestPositionY = value; }
        }

        [ProtoMember(14)]
        public int NameId
        {
            get { return nameId; }
            set { nameId = value; }
        }

        [ProtoMember(15)]
        public int DescriptionId
        {
            get { return descriptionId; }
            set { descriptionId = value; }
        }

        [ProtoMember(16)]
        public int BannerId
        {
            get { return bannerId; }
            set { bannerId = value; }
        }

        #endregion

        #region Constructors

        public Zone()
        {
            // Starting with empty lists means a zone with no unlocks or missions reads as empty
            // rather than null, both when built in code and after deserialization that sends no
            // entries for tags 6 or 7.
            unlockedZoneIDs = new List<int>();
            missionIDs = new List<int>();
        }

        #endregion
    }
}
