/*
 * Holds one daily quest's id, progress and activation time as a protobuf contract, and derives
 * from ServerTime.Now whether the quest has activated and how long remains until it does.
 */
using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class DailyQuestData
    {
        #region Fields

        private int id;
        private int progress;
        private DateTime activationTime;

        #endregion

        #region Properties

        [ProtoMember(1)]
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        [ProtoMember(2)]
        public int Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        [ProtoMember(3)]
        public DateTime ActivationTime
        {
            get { return activationTime; }
            set { activationTime = value; }
        }

        /// <summary>
        /// The comparison is strict, so at the exact activation instant the quest still reads as
        /// inactive.
        /// </summary>
        [ProtoIgnore]
        public bool IsActive { get { return ServerTime.Now > ActivationTime; } }

        [ProtoIgnore]
        public TimeSpan TimeRemainingUntilActivated
        {
            // Clamps the difference at zero ticks: an activation ten minutes ahead yields ten
            // minutes, while one already passed yields TimeSpan.Zero rather than a negative span.
            get { return TimeSpan.FromTicks(Math.Max(0L, (ActivationTime - ServerTime.Now).Ticks)); }
        }

        #endregion
    }
}
