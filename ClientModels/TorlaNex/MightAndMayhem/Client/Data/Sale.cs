/*
 * Holds a sale as a protobuf-net contract: a type and type ID, a cost adjustment and multiplier, a
 * banner, start and end dates, and text IDs. Duplicate returns a separate Sale with the same
 * values.
 */
using System;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class Sale
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        [ProtoMember(2)]
        public SaleTypes Type { get; set; }
        [ProtoMember(3)]
        public int TypeId { get; set; }
        /// <summary>
        /// CostAdjustment is an int and CostMultiplier a float; this class only stores them and
        /// applies neither to any price.
        /// </summary>
        [ProtoMember(5)]
        public int CostAdjustment { get; set; }
        [ProtoMember(6)]
        public float CostMultiplier { get; set; }
        [ProtoMember(7)]
        public int BannerId { get; set; }
        [ProtoMember(10)]
        public DateTime StartDate { get; set; }
        [ProtoMember(11)]
        public DateTime EndDate { get; set; }

        [ProtoMember(12)]
        public int NameId { get; set; }
        [ProtoMember(13)]
        public int TitleId { get; set; }
        [ProtoMember(14)]
        public int DescriptionId { get; set; }

        public Sale()
        {
        }

        /// <summary>
        /// Copies all eleven properties one at a time, so a property added to the class but not
        /// here comes back at its default in the copy.
        /// </summary>
        public Sale Duplicate()
        {
            Sale sale = new Sale();
            sale.Id = this.Id;
            sale.Type = this.Type;
            sale.TypeId = this.TypeId;
            sale.NameId = this.NameId;
            sale.CostAdjustment = this.CostAdjustment;
            sale.CostMultiplier = this.CostMultiplier;
            sale.BannerId = this.BannerId;
            sale.TitleId = this.TitleId;
            sale.DescriptionId = this.DescriptionId;
            sale.StartDate = this.StartDate;
            sale.EndDate = this.EndDate;
            return sale;
        }
    }
}
