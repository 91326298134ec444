#region

using System;
using System.Collections.Generic;
using ProtoBuf;

#endregion

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    ///     Defines a model of all the data needed to start a 1v1 or 2v2 turn
    ///     based battle
    /// </summary>
    [ProtoContract]
    public class StartBattleRequestModel
    {
        /// <summary>
        ///     Gets/sets the type of battle being initiated
        /// </summary>
        [ProtoMember(1)]
        public BattleTypes BattleType { get; set; }

        /// <summary>
        ///     Gets/sets the boost we're using
        /// </summary>
        [ProtoMember(2)]
        public int BattleBoostID { get; set; }

        /// <summary>
        ///     Gets/sets all the characters (character ids) for our given team.  This
        ///     should only be 1 for 1v1 battles and 2 for 2v2 battles
        /// </summary>
        [ProtoMember(3)]
        public List<int> Team { get; set; }

        /// <summary>
        ///     Gets/sets the difficulty they're facing for the battle
        /// </summary>
        [ProtoMember(4)]
        public int Difficulty { get; set; }

        /// <summary>
        ///     Gets/sets the ID of the Mission they're attempting to battle. If
        ///     this value is <see cref="int.MinValue" /> then it's a solo battle
        ///     which means we'll attempt to find a mission with a matching difficulty
        /// </summary>
        [ProtoMember(5)]
        public int MissionID { get; set; }

        /// <summary>
        ///     Gets/sets the duel they want to participate in, for generic battles
        ///     this will be an empty guid.  For Duels it will be the GUID of the Duel
        ///     associated with this battle
        /// </summary>
        [ProtoMember(6)]
        public Guid DuelId { get; set; }

        /// <summary>
        ///     Gets/sets the role they want to participate in, for Duels and generic Battles
        ///     this is the default. For Lobby battles this will be set to either support or stalker
        /// </summary>
        [ProtoMember(7)]
        public TeamRoles Role { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TorlaNex.MightAndMayhem.Client.Models.BattleSystem.StartBattleRequestModel" />
        ///     class
        /// </summary>
        public StartBattleRequestModel()
        {
            // Team starts as an empty list so callers can add characters without a null check.
            // protobuf-net writes nothing for an empty list and, by default, runs this constructor
            // when reading a message, so a received model with no team members still has an empty
            // Team rather than null. Items read from the wire are appended to this list, so any
            // default entries added here would be sent along with the received ones. The setter
            // can still assign null.
            Team = new List<int>();
        }
    }
}
