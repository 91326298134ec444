using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Listed in the serializer's table; no code reads or writes a member of it yet, so the
    /// contract has none.
    /// </summary>
    [ProtoContract]
    public class UnequipItemRequestModel
    {
    }
}
