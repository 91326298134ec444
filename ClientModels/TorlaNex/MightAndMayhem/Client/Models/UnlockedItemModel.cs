/*
 * Records an item unlocked for the account: its id, item type, lock quality and the moment it was
 * unlocked, as a protobuf-net contract.
 */
using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class UnlockedItemModel
    {
        [ProtoMember(1)]
        public int UnlockedItemID { get; set; }

        [ProtoMember(2)]
        public int LockQuality { get; set; }

        [ProtoMember(3)]
        public int ItemTypeID { get; set; }

        [ProtoMember(4)]
        public DateTime UnlockDate { get; set; }
    }
}
