using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// A join request awaiting a decision. Message and MessageLanguageId form the same text-or-key
    /// pair as in the request model. Name pairs with NameLanguageId in the same way. Timestamp
    /// records when the request was sent, not when it was decided.
    /// </summary>
    [ProtoContractAttribute]
    public class AlliancePendingMemberData
    {
        /// <summary>
        /// Member account id
        /// </summary>
        [ProtoMemberAttribute(1)]
        public int AccountId { get; set; }


        /// <summary>
        /// Member name
        /// </summary>
        [ProtoMemberAttribute(2)]
        public string Name { get;  set; }


        /// <summary>
        /// Member request message
        /// </summary>
        [ProtoMemberAttribute(3)]
        public string Message { get; set; }


        /// <summary>
        /// Member trophy count
        /// </summary>
        [ProtoMemberAttribute(4)]
        public int TrophyCount { get; set; }


        /// <summary>
        /// Member battle flag
        /// </summary>
        [ProtoMemberAttribute(5)]
        public int FlagId { get; set; }


        /// <summary>
        /// Time when the request was sent
        /// </summary>
        [ProtoMemberAttribute(6)]
        public DateTime Timestamp { get; set; }


        /// <summary>
        /// The localization id of the member's name.
        /// </summary>
        [ProtoMemberAttribute(7)]
        public int NameLanguageId { get; set; }


        /// <summary>
        /// The localization id of the membership request message.
        /// </summary>
        [ProtoMemberAttribute(8)]
        public int MessageLanguageId { get; set; }
    }
}
