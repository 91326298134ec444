using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// Received from the server during a battle; no code reads a member of it yet, so the
    /// contract has none.
    /// </summary>
    [ProtoContract]
    public class RemoteDamageInfoModel
    {
    }
}
