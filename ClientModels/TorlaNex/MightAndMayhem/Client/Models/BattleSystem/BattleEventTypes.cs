/*
 * Names the kinds of battle event, from player actions such as abilities, boosts, emotes and
 * forfeits to round, turn and connection changes, each with a Description string.
 */
using ProtoBuf;
using System.ComponentModel;
namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    public enum BattleEventTypes
    {
        [Description("Use a particular ability")]
        UseAbility,
        [Description("Use a particular battleboost")]
        UseBattleBoost,
        [Description("End the current turn")]
        EndRound,
        [Description("Forfeit the match")]
        ForefeitMatch,
        [Description("Emote")]
        DisplayEmote,
        [Description("Begin Round")]
        BeginRound,
        [Description("Begin Turn")]
        BeginTurn,
        [Description("Player Disconnected")]
        PlayerDisconnected,
        [Description("Player Reconnecting")]
        PlayerReconnecting,
        [Description("Player Reconnected")]
        PlayerReconnected,
    }
}
