/*
 * Protobuf record mapping a currency type to a name id; tag 2 is unused.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class CurrencyTypeModel {
        [ProtoMember(1)]public CurrencyTypes CurrencyType {get; set; }
        [ProtoMember(3)]public int NameId { get; set; }
    }
}
