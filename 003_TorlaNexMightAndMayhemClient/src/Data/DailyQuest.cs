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
    }
}
