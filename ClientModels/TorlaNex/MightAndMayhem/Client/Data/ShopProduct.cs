/*
 * Describes one purchasable shop product as a protobuf-net contract: ID, SKU, a float price and
 * localized price strings, icon, dates, display flag, value, purchase type and duration. A
 * parallel set of _Sale members holds a second SKU, price and localized price beside IsOnSale.
 * IsOnSpecial and SpecialPrice are unserialized aliases for two of them.
 */
using System;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class ShopProduct
    {
        [ProtoMember(1)]
        public int ProductID { get; set; }
        [ProtoMember(2)]
        public string SKU { get; set; }
        [ProtoMember(3)]
        public float Price { get; set; }
        [ProtoMember(6)]
        public string IconID { get; set; }
        [ProtoMember(10)]
        public DateTime StartDate { get; set; }
        [ProtoMember(11)]
        public DateTime EndDate { get; set; }
        [ProtoMember(12)]
        public int Value { get; set; }
        [ProtoMember(13)]
        public bool DisplayInShop { get; set; }
        [ProtoMember(14)]
        public int TitleId { get; set; }
        [ProtoMember(15)]
        public string LocalizedCurrencySymbol { get; set; }
        [ProtoMember(16)]
        public string LocalizedPrice { get; set; }
        [ProtoMember(17)]
        public string SKU_Sale { get; set; }
        [ProtoMember(18)]
        public float Price_Sale { get; set; }
        [ProtoMember(19)]
        public bool IsOnSale { get; set; }
        [ProtoMember(20)]
        public int PurchaseType { get; set; }
        [ProtoMember(21)]
        public int DescriptionId { get; set; }
        [ProtoMember(22)]
        public string LocalizedPrice_Sale { get; set; }
        [ProtoMember(23)]
        public int Duration { get; set; }

        /// <summary>
        /// The shop's screens name the sale IsOnSpecial and its price SpecialPrice.
        /// </summary>
        [ProtoIgnore]
        public bool IsOnSpecial
        {
            // Both accessors pass straight through to IsOnSale, so the two names always agree, and
            // ProtoIgnore keeps the value from being written twice.
            get { return IsOnSale; }
            set { IsOnSale = value; }
        }
        /// <summary>
        /// SpecialPrice reads and writes Price_Sale, not Price, and leaves SKU_Sale and
        /// LocalizedPrice_Sale untouched, so setting it does not update the localized sale text.
        /// </summary>
        [ProtoIgnore]
        public float SpecialPrice
        {
            get { return Price_Sale; }
            set { Price_Sale = value; }
        }
    }
}
