/*
 * Protobuf record of a remote account's battle status: connection flag, account data and
 * enemies-defeated count, under tags 3 to 5.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem {
    [ProtoContract]
    public class RemoteAccountStatusModel {
        [ProtoMember(3)]public bool IsConnected {get; set;}
        [ProtoMember(4)]public BattleAccountModel AccountData {get; set;}
        [ProtoMember(5)]public int EnemiesDefeated {get; set;}
    }
}
