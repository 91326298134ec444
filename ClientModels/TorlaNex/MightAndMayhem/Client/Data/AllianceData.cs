/*
 * Holds the saved state of one alliance as a protobuf-net contract: identity, members, pending
 * members, stored currency, level, raids, logs, rewards, and the last processed second, minute,
 * hour, day and week. The parameterless constructor leaves every collection null, so Init must run
 * after construction or deserialization before code relies on them, and it fills only fields that
 * are still null. Owners attach OnWriteAllianceData and OnReleaseAllianceData, and CommitData and
 * ReleaseData forward this instance to them. Read-only ProtoIgnore properties derive totals and
 * level-based values without being serialized, and IsRaidDifficultyUnlocked reads CompletedRaids
 * to decide which raid difficulty may be attempted.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class AllianceData
    {
        #region Delegates

        /// <summary>
        /// Signature of the callback that CommitData invokes; the handler receives the whole
        /// instance rather than a record of what changed.
        /// </summary>
        public delegate void WriteAllianceDataHandler(AllianceData allianceData);

        #endregion Delegates

        #region Fields

        private Guid _allianceGuid;
        private int _allianceId;
        private string _name;
        private int _nameLanguageId;

        private AllianceFlagData _flagData;

        private string _announcementMessage;
        private int _announcementMessageLanguageId;

        /// <summary>
        /// Members, pending members, achievements, boosts, cooldowns, unclaimed rewards and
        /// completion times are all keyed by int, and each stays null until Init or deserialization
        /// creates it.
        /// </summary>
        private Dictionary<int, AllianceMemberData> _members;

        private int _storedGems;
        private int _storedGold;

        private int _level;

        private AllianceRaidData _activeRaid;

        private List<AllianceLog> _activityLog;
        private List<ChatMessage> _chatLog;
        private List<AllianceLog> _raidLog;
        
        private Dictionary<int, AllianceAchievementData> _achievements;
        private Dictionary<int, AllianceBoostData> _boosts;

        private DateTime _upgradeStartTime;
        private bool _isUpgrading;

        /// <summary>
        /// Maps an int key to a DateTime; nothing in this class reads, adds or expires these
        /// entries.
        /// </summary>
        private Dictionary<int, DateTime> _raidCooldowns;

        private Dictionary<int, AlliancePendingMemberData> _pendingMembers;

        private DateTime _allianceTimestamp;

        /// <summary>
        /// Init creates only the outer dictionary, so whoever adds a key must create its inner
        /// list.
        /// </summary>
        private Dictionary<int, List<AllianceRewardDataModel>> _unclaimedRewards;
        private Dictionary<int, TimeSpan> _encounterCompletionTimes;

        private List<AllianceMemberTransactionModel> _transactionLog;

        private DateTime _lastSecond; //Last second that requires processing
        private DateTime _lastMinute; //Last minute that requires processing
        private DateTime _lastHour; //Last hour that requires...
        private DateTime _lastDay; //Last day....
        private DateTime _lastWeek; //Last week.....

        /// <summary>
        /// IsRaidDifficultyUnlocked treats each value as the difficulty already reached for its
        /// raid id and allows at most that value plus one.
        /// </summary>
        private Dictionary<int, int> _completedRaids; //Completed non-lab raids

        /// <summary>
        /// Unlike the other collections, Init does not create this list, so it stays null until it
        /// is set or deserialized with entries.
        /// </summary>
        private List<AllianceRaidEncounterLogData> _completedEncounters;

        #endregion Fields

        /// <summary>
        /// Neither callback is a ProtoMember, so handlers are not serialized; a deserialized copy
        /// starts with both null and must have them reassigned, or CommitData and ReleaseData do
        /// nothing.
        /// </summary>
        public WriteAllianceDataHandler OnWriteAllianceData = null;
        public Action<AllianceData> OnReleaseAllianceData = null;

        #region Properties

        /// <summary>
        /// Tag numbers identify fields in stored and transmitted data, so changing or reusing one
        /// breaks reading existing data; tags 5 and 32 are not used by this class.
        /// </summary>
        [ProtoMember(1)]
        public Guid AllianceGuid
        {
            get { return _allianceGuid; }
            set { _allianceGuid = value; }
        }

        [ProtoMember(2)]
        public int AllianceId
        {
            get { return _allianceId; }
            set { _allianceId = value; }
        }

        [ProtoMember(3)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(4)]
        public AllianceFlagData FlagData
        {
            get { return _flagData; }
            set { _flagData = value; }
        }

        [ProtoMember(6)]
        public string AnnouncementMessage
        {
            get { return _announcementMessage; }
            set { _announcementMessage = value; }
        }

        [ProtoMember(7)]
        public Dictionary<int, AllianceMemberData> Members
        {
            get { return _members; }
            set { _members = value; }
        }

        [ProtoMember(8)]
        public int StoredGems
        {
            get { return _storedGems; }
            set { _storedGems = value; }
        }

        [ProtoMember(9)]
        public int StoredGold
        {
            get { return _storedGold; }
            set { _storedGold = value; }
        }

        [ProtoMember(10)]
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        [ProtoMember(11)]
        public AllianceRaidData ActiveRaid
        {
            get { return _activeRaid; }
            set { _activeRaid = value; }
        }

        [ProtoMember(12)]
        public List<AllianceLog> ActivityLog
        {
            get { return _activityLog; }
            set { _activityLog = value; }
        }

        [ProtoMember(13)]
        public List<ChatMessage> ChatLog
        {
            get { return _chatLog; }
            set { _chatLog = value; }
        }

        [ProtoMember(14)]
        public List<AllianceLog> RaidLog
        {
            get { return _raidLog; }
            set { _raidLog = value; }
        }

        [ProtoMember(15)]
        public Dictionary<int, AllianceAchievementData> Achievements
        {
            get { return _achievements; }
            set { _achievements = value; }
        }

        [ProtoMember(16)]
        public Dictionary<int, AllianceBoostData> Boosts
        {
            get { return _boosts; }
            set { _boosts = value; }
        }

        [ProtoMember(17)]
        public DateTime UpgradeStartTime
        {
            get { return _upgradeStartTime; }
            set { _upgradeStartTime = value; }
        }

        [ProtoMember(18)]
        public bool IsUpgrading
        {
            get { return _isUpgrading; }
            set { _isUpgrading = value; }
        }

        [ProtoMember(19)]
        public Dictionary<int, DateTime> RaidCooldowns
        {
            get { return _raidCooldowns; }
            set { _raidCooldowns = value; }
        }

        [ProtoMember(20)]
        public Dictionary<int, AlliancePendingMemberData> PendingMembers
        {
            get { return _pendingMembers; }
            set { _pendingMembers = value; }
        }

        [ProtoMember(21)]
        public DateTime AllianceTimestamp
        {
            get { return _allianceTimestamp; }
            set { _allianceTimestamp = value; }
        }

        [ProtoMember(22)]
        public Dictionary<int, List<AllianceRewardDataModel>> UnclaimedRewards
        {
            get { return _unclaimedRewards; }
            set { _unclaimedRewards = value; }
        }

        [ProtoMember(23)]
        public Dictionary<int, TimeSpan> EncounterCompletionTimes
        {
            get { return _encounterCompletionTimes; }
            set { _encounterCompletionTimes = value; }
        }

        [ProtoMember(24)]
        public List<AllianceMemberTransactionModel> TransactionLog
        {
            get { return _transactionLog; }
            set { _transactionLog = value; }
        }

        [ProtoMember(25)]
        public DateTime LastSecond
        {
            get { return _lastSecond; } 
            set { _lastSecond = value; }
        }

        [ProtoMember(26)]
        public DateTime LastMinute
        {
            get { return _lastMinute; }
            set { _lastMinute = value; }
        }

        [ProtoMember(27)]
        public DateTime LastHour
        {
            get { return _lastHour; }
            set { _lastHour = value; }
        }

        [ProtoMember(28)]
        public DateTime LastDay
        {
            get { return _lastDay; }
            set { _lastDay = value; }
        }

        [ProtoMember(29)]
        public DateTime LastWeek
        {
            get { return _lastWeek; }
            set { _lastWeek = value; }
        }

        [ProtoMember(30)]
        public Dictionary<int, int> CompletedRaids
        {
            get { return _completedRaids; }
            set { _completedRaids = value; }
        }

        [ProtoMember(31)]
        public int NameLanguageId
        {
            get { return _nameLanguageId; }
            set { _nameLanguageId = value; }
        }

        [ProtoMember(33)]
        public int AnnouncementMessageLanguageId
        {
            get { return _announcementMessageLanguageId; }
            set { _announcementMessageLanguageId = value; }
        }

        [ProtoMember(34)]
        public List<AllianceRaidEncounterLogData> CompletedEncounters
        {
            get { return _completedEncounters; }
            set { _completedEncounters = value; }
        }

        /// <summary>
        /// Title shown above AnnouncementMessage; edited with it.
        /// </summary>
        [ProtoMember(35)]
        public string AnnouncementTitle { get; set; }

        /// <summary>
        /// Recomputed on every read by summing TrophyCount over Members.Values. A null or empty
        /// Members yields 0, and two members with 120 and 80 give 200. Being ProtoIgnore, it is
        /// never stored, unlike AllianceListData.Trophies.
        /// </summary>
        [ProtoIgnore]
        public int AllianceTrophies
        {
            get
            {
                if (Members == null)
                    return 0;

                int trophies = 0;

                foreach (AllianceMemberData member in Members.Values)
                    trophies += member.TrophyCount;

                return trophies;
            }
        }

        /// <summary>
        /// Static and ProtoIgnore, so these constants belong to the type, are never serialized and
        /// are not read anywhere in this class.
        /// </summary>
        [ProtoIgnore]
        public static int CreationCost
        {
            get { return 500; }
        }

        [ProtoIgnore]
        public static int MaxMembers
        {
            get { return 10; }
        }

        /// <summary>
        /// Depends only on Level: level 1 costs 8,000,000, and every other level, including 0 and
        /// 2, returns 0.
        /// </summary>
        [ProtoIgnore]
        public int UpgradeCost
        {
            get 
            {
                switch (Level)
                {
                    case 1:
                        return 8000000;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Level 1 gives 10,000,000, level 2 gives 25,000,000 and any other level gives 0;
        /// StoredGold is not compared against it in this class.
        /// </summary>
        [ProtoIgnore]
        public int GoldStorageCapacity
        {
            get
            {
                switch (Level)
                {
                    case 1:
                        return 10000000;
                    case 2:
                        return 25000000;
                    default:
                        return 0;
                }
            }
        }
        #endregion Properties

        #region Constructors
        
        /// <summary>
        /// Leaves every field at its default, so collections are null and DateTimes are
        /// DateTime.MinValue until Init, the setters or deserialization fill them.
        /// </summary>
        public AllianceData()
        {
        }

        #endregion Constructors

        /// <summary>
        /// Each line replaces only a null field and keeps existing contents, such as deserialized
        /// members, so calling it again changes nothing. It covers twelve collections and leaves
        /// FlagData, ActiveRaid and CompletedEncounters as they are.
        /// </summary>
        public void Init()
        {
            if (_achievements == null) _achievements = new Dictionary<int, AllianceAchievementData>();

            if (_activityLog == null) _activityLog = new List<AllianceLog>();

            if(_boosts == null) _boosts = new Dictionary<int, AllianceBoostData>();

            if(_chatLog == null) _chatLog = new List<ChatMessage>();

            if (_members == null) _members = new Dictionary<int, AllianceMemberData>();

            if (_pendingMembers == null) _pendingMembers = new Dictionary<int, AlliancePendingMemberData>();

            if (_raidCooldowns == null) _raidCooldowns = new Dictionary<int, DateTime>();

            if (_raidLog == null) _raidLog = new List<AllianceLog>();

            if (_unclaimedRewards == null) _unclaimedRewards = new Dictionary<int, List<AllianceRewardDataModel>>();

            if (_encounterCompletionTimes == null) _encounterCompletionTimes = new Dictionary<int, TimeSpan>();

            if (_transactionLog == null) _transactionLog = new List<AllianceMemberTransactionModel>();

            if (_completedRaids == null) _completedRaids = new Dictionary<int, int>();
        }

        #region Methods

        /// <summary>
        /// Lets the database know the Alliance Data has changed and needs to be updated.
        /// </summary>
        public void CommitData()
        {
            // Invokes the write handler with this instance when one is attached; with no handler
            // the call does nothing, and nothing here tracks whether any data actually changed.
            if (OnWriteAllianceData!=null)
            {
                OnWriteAllianceData(this);

                return;
            }
        }

        /// <summary>
        /// Hands this instance to OnReleaseAllianceData when that callback is set and does nothing
        /// otherwise; it clears neither callback nor any field.
        /// </summary>
        public void ReleaseData()
        {
            if (OnReleaseAllianceData!=null)
            {
                OnReleaseAllianceData(this);

                return;
            }
        }

        /// <summary>
        /// Checks to see if the alliance can attempt the raid.
        /// </summary>
        public bool IsRaidUnlocked(int raidId)
        {
            return true;
        }

        /// <summary>
        /// Requires CompletedRaids to be non-null, as after Init, or the ContainsKey call throws. A
        /// raid never completed allows only difficulty 1, while a completed raid allows any
        /// difficulty up to one above its recorded value.
        /// </summary>
        public bool IsRaidDifficultyUnlocked(int raidId, int difficultyId)
        {
            //If the raid isn't unlocked then the difficulty isn't unlocked either
            if (!IsRaidUnlocked(raidId))
                return false;

            bool unlocked = true;

            //Have we done the raid before, if so check to see if the difficulty is to the +1 level of
            //what has been done before
            if (CompletedRaids.ContainsKey(raidId))
            {
                // Example: with CompletedRaids[7] = 2, difficulty 3 is allowed because 3 < 3 is
                // false, and difficulty 4 is refused because 3 < 4; difficulties 2, 1, 0 and
                // negatives also pass.
                if (CompletedRaids[raidId]+1 < difficultyId)
                    unlocked = false;
            }
            else
            {
                //We are attempting a difficulty for a new raid, ensure it's the first difficulty for that raid
                if(difficultyId != 1)
                    unlocked = false;
            }

            return unlocked;
        }
        #endregion
    }
}
