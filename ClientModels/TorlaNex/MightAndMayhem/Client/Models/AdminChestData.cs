/*
 * Protobuf message pairing a target account id with a treasure chest, under tags 1 and 2.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class AdminChestData {
        [ProtoMember(1)] public int TargetAccountId {get; set;}
        [ProtoMember(2)] public TreasureChest ChestData {get; set;}
    }
}
