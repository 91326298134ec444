using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    /// <summary>
    /// Represents a currency purchase request
    /// </summary>
    [ProtoContract]
    public class CurrencyPurchase
    {
        /// <summary>
        /// The amount of currency to purchase
        /// </summary>
        [ProtoMember(1)]
        public int Amount;

        /// <summary>
        /// The type of currency to purchase
        /// </summary>
        [ProtoMember(2)]
        public CurrencyTypes CurrencyType;
    }
}
