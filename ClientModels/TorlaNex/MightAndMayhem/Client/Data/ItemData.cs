using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// An account's copies of one item. Copies still being crafted count in Quantity but are not
    /// owned until CompletionTime has passed; one completion time is shared by the entry.
    /// </summary>
    [ProtoContract]
    public class ItemData
    {
        [ProtoMember(1)]
        public int ItemId { get; set; }

        [ProtoMember(2)]
        public int ItemLevel { get; set; }

        [ProtoMember(3)]
        public int Quantity { get; set; }

        [ProtoMember(4)]
        public DateTime CompletionTime { get; set; }

        [ProtoMember(5)]
        public Guid ItemGuid { get; set; }

        public ItemData()
        {
        }

        /// <summary>
        /// One copy of the item, finished at the given time.
        /// </summary>
        public ItemData(int itemId, DateTime completionTime)
        {
            ItemId = itemId;
            Quantity = 1;
            CompletionTime = completionTime;
        }

        /// <summary>
        /// One finished copy of the item at the given item level.
        /// </summary>
        public ItemData(int itemId, int itemLevel)
        {
            ItemId = itemId;
            ItemLevel = itemLevel;
            Quantity = 1;
            CompletionTime = DateTime.MinValue;
        }

        /// <summary>
        /// Copy of another entry; the guid is kept, so the copy stands for the same item.
        /// </summary>
        public ItemData(ItemData clone)
        {
            ItemId = clone.ItemId;
            ItemLevel = clone.ItemLevel;
            Quantity = clone.Quantity;
            CompletionTime = new DateTime(clone.CompletionTime.Ticks);
            ItemGuid = clone.ItemGuid;
        }

        /// <summary>
        /// The item's catalogue id, as ItemId.
        /// </summary>
        [ProtoIgnore]
        public int ID
        {
            get { return ItemId; }
        }

        /// <summary>
        /// Seconds until crafting completes; 0 once it has.
        /// </summary>
        [ProtoIgnore]
        public float CraftingTimeRemaining
        {
            get { return (float)Math.Max(0, (CompletionTime - ServerTime.Now).TotalSeconds); }
        }

        /// <summary>
        /// 1 while a copy is still crafting (and the entry has one), else 0.
        /// </summary>
        [ProtoIgnore]
        public int NumberCrafting
        {
            get { return (Quantity > 0 && CompletionTime > ServerTime.Now) ? 1 : 0; }
        }

        [ProtoIgnore]
        public int NumberOwned
        {
            get { return Math.Max(0, Quantity - NumberCrafting); }
        }

        /// <summary>
        /// Gems that finish crafting now, priced on the seconds left.
        /// </summary>
        [ProtoIgnore]
        public int FinishCraftingCost
        {
            get { return DataUtils.ConvertTimeToGems((int)Math.Ceiling(CraftingTimeRemaining)); }
        }
    }
}
