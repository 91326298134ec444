/*
 * Lists the AI behaviours a battle opponent can use, each with a Description text, and numbers
 * them by position from zero.
 */
using System.ComponentModel;
using ProtoBuf;
namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    public enum AITypes
    {
        [Description( "A Simple AI which uses simple damaging abilities when possible otherwise basic attack" )]
        Simple,
        [Description( "Intelligent Logic AI currently being developed" )]
        Smart,
        [Description( "Special AI used in the Tutorial" )]
        Tutorial,
    }
}
