/*
 * Protobuf record of a daily gift between accounts: ids, sender name and its language id, gift
 * type, and a string payload.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class DailyGiftItem {
        [ProtoMember(1)] public Int64 DailyGiftID {get; set;}
        [ProtoMember(2)] public int SenderID {get; set;}
        [ProtoMember(3)] public string SenderName {get; set;}
        [ProtoMember(4)] public int RecipientID {get; set;}
        [ProtoMember(5)] public DailyGiftTypes GiftType {get; set;}
        [ProtoMember(6)] public string Data {get; set;}
        [ProtoMember(7)] public int SenderNameLanguageId {get; set;}

        /// <summary>
        /// GiftType defaults to Chest, so a new item is a chest gift unless set otherwise.
        /// </summary>
        public DailyGiftItem() {
            GiftType = DailyGiftTypes.Chest;
        }
    }
}
