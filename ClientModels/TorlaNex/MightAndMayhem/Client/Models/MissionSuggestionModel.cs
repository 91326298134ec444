/*
 * Protobuf record pairing a character type with a count, under tags 1 and 2.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class MissionSuggestionModel {
        [ProtoMember(1)]public CharacterTypes CharType { get; set; }
        [ProtoMember(2)]public int Count { get; set; }
    }
}
