using System;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Tags jump from 3 to 5. Give new fields numbers above 6 so that older payloads never decode
    /// into them. TransactionType 0 means contribution and 1 means withdrawal.
    /// </summary>
    [ProtoContractAttribute]
    public class AllianceMemberTransactionModel
    {
        // account id
        [ProtoMemberAttribute(1)]
        public int AccountId { get; set; }

        // currency added/removed
        [ProtoMemberAttribute(2)]
        public CurrencyTypes Currency { get; set; }

        // currency amount contributed/withdrawn
        [ProtoMemberAttribute(3)]
        public int Amount { get; set; }

        // time this transaction took place
        [ProtoMemberAttribute(5)]
        public DateTime Timestamp { get; set; }

        // type of transaction
        // 0 = Contribution
        // 1 = Withdrawal
        [ProtoMemberAttribute(6)]
        public int TransactionType { get; set; }
    }
}
