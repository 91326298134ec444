/*
 * Protobuf record joining a daily gift with the treasure chest it yielded when redeemed.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class RedeemedDailyGiftItem {
        [ProtoMember(1)] public DailyGiftItem GiftItem {get; set;}
        [ProtoMember(2)] public TreasureChest Chest {get; set;}
    }
}
