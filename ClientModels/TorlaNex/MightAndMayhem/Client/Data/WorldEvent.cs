using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Catalogue definition of a world event: its texts, banner, map position and the
    /// characters of its team.
    /// </summary>
    [ProtoContract]
    public class WorldEvent
    {
        [ProtoMember(1)]
        public int EventID { get; set; }

        [ProtoMember(2)]
        public string EventTitle { get; set; }

        [ProtoMember(3)]
        public string EventDescription { get; set; }

        [ProtoMember(4)]
        public int EventBannerAtlasId { get; set; }

        [ProtoMember(5)]
        public int EventBannerId { get; set; }

        [ProtoMember(6)]
        public float EventLocationX { get; set; }

        [ProtoMember(7)]
        public float EventLocationY { get; set; }

        /// <summary>
        /// Character ids of the event's team.
        /// </summary>
        [ProtoMember(8)]
        public List<int> EventTeamCharacters { get; set; }

        public WorldEvent()
        {
            EventTeamCharacters = new List<int>();
        }

        // The world event calendar. Server time is cut into cycles of WorldEventDowntimeDuration,
        // each given to the next event in turn (GameMetadata.CurrentWorldEventId); an event runs for
        // WorldEventDuration at the start of its cycle and the rest of the cycle is downtime. The
        // sources give no lengths; these are this client's own.

        public static readonly TimeSpan WorldEventDuration = TimeSpan.FromDays(3);

        /// <summary>
        /// The whole cycle of one event: its run and the downtime after it.
        /// </summary>
        public static readonly TimeSpan WorldEventDowntimeDuration = TimeSpan.FromDays(4);

        public static DateTime CurrentWorldEventStart
        {
            get
            {
                DateTime now = ServerTime.Now;
                return new DateTime(now.Ticks - (now.Ticks % WorldEventDowntimeDuration.Ticks), now.Kind);
            }
        }

        public static DateTime CurrentWorldEventEnd
        {
            get { return CurrentWorldEventStart + WorldEventDuration; }
        }

        public static TimeSpan CurrentWorldEventTimeLapsed
        {
            get { return ServerTime.Now - CurrentWorldEventStart; }
        }

        public static bool CurrentWorldEventActive
        {
            get { return ServerTime.Now < CurrentWorldEventEnd; }
        }

        public static TimeSpan CurrentWorldEventTimeRemaining
        {
            get { return TimeSpan.FromTicks(Math.Max(0, (CurrentWorldEventEnd - ServerTime.Now).Ticks)); }
        }

        /// <summary>
        /// Time until the next event begins.
        /// </summary>
        public static TimeSpan CurrentWorldEventDowntimeRemaining
        {
            get { return TimeSpan.FromTicks(Math.Max(0, (CurrentWorldEventStart + WorldEventDowntimeDuration - ServerTime.Now).Ticks)); }
        }

        /// <summary>
        /// The rewards (WorldEventReward values) a wave's pool holds at a difficulty (1 to 3): later
        /// waves add bigger chests, higher difficulties add premium crates. The sources give no
        /// table; this one is this client's own.
        /// </summary>
        public static List<int> GetWaveRewardsForDifficulty(int wave, int difficulty)
        {
            List<int> rewards = new List<int> { (int)WorldEventReward.Gold, (int)WorldEventReward.SmallChest };
            if (wave >= 2) rewards.Add((int)WorldEventReward.Chest);
            if (wave >= 3) rewards.Add((int)WorldEventReward.BattleBoost);
            if (wave >= 4) rewards.Add((int)WorldEventReward.LargeChest);
            if (wave >= 5) rewards.Add((int)WorldEventReward.BossChest);
            if (difficulty >= 2) rewards.Add((int)WorldEventReward.PremiumItemCrate);
            if (difficulty >= 3) rewards.Add((int)WorldEventReward.PremiumCharacterCrate);
            return rewards;
        }
    }
}
