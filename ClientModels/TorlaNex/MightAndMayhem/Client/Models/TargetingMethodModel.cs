/*
 * Protobuf record describing a targeting method: its enum id, name, float multiplier and icon
 * string, under tags 1 to 4.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class TargetingMethodModel {
        [ProtoMember(1)]public TargetingMethods MethodID {get; set; }
        [ProtoMember(2)]public string Name { get; set; }
        [ProtoMember(3)]public float Multiplier { get; set; }
        [ProtoMember(4)]public string Icon { get; set; }
    }
}
