using System;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Catalogue definition of a daily quest: what to reach and what it pays. An account's
    /// progress on it is DailyQuestData.
    /// </summary>
    [ProtoContract]
    public class DailyQuest
    {
        [ProtoMember(1)]
        public int ID { get; set; }

        [ProtoMember(2)]
        public string Title { get; set; }

        [ProtoMember(3)]
        public int TitleId { get; set; }

        [ProtoMember(4)]
        public string Description { get; set; }

        [ProtoMember(5)]
        public int DescriptionId { get; set; }

        [ProtoMember(6)]
        public int TargetValue { get; set; }

        [ProtoMember(7)]
        public CurrencyTypes RewardCurrencyType { get; set; }

        [ProtoMember(8)]
        public int RewardValue { get; set; }

        // The rules of the quest board. The sources give no numbers for them; these are this
        // client's own.

        /// <summary>
        /// Quest slots an account can have unlocked at most.
        /// </summary>
        public const int MaximumDailyQuests = 3;

        /// <summary>
        /// Gems that unlock one more quest slot.
        /// </summary>
        public const int EarlyUnlockSlotCost = 50;

        /// <summary>
        /// Gems that start a waiting quest at once.
        /// </summary>
        public const int EarlyActivationCost = 10;

        /// <summary>
        /// How long a quest must have run before it can be recycled for another.
        /// </summary>
        public static readonly TimeSpan RecycleCooldown = TimeSpan.FromHours(1);
    }
}
