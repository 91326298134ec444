using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    /// <summary>
    /// Entry of GameDataModel's cross-reference lists, which are not sent; no code reads a member
    /// of it yet, so the contract has none.
    /// </summary>
    [ProtoContract]
    public class IntXrefModel
    {
    }
}
