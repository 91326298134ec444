using ProtoBuf;
using System;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// A store purchase that has been verified. LastRewardDate stays default(DateTime) until a
    /// recurring reward is recorded for it.
    /// </summary>
    [ProtoContract]
    public class VerifiedPurchaseOrder
    {
        /// <summary>
        /// ProductId of the purchased order
        /// </summary>
        [ProtoMember(1)]
        public int ProductId;

        /// <summary>
        /// The date the order was purchased
        /// </summary>
        [ProtoMember(2)]
        public DateTime PurchaseDate;

        /// <summary>
        /// The date of the last time a recurring reward was delivered for this purchase (if applicable).
        /// </summary>
        [ProtoMember(3)]
        public DateTime LastRewardDate;
    }
}
