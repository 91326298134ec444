#region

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
    public class StartDraftBattleRequestModel
    {
        /// <summary>
        ///     Gets/sets the boost we're using
        /// </summary>
        [ProtoMember(1)]
        public int BattleBoostID { get; set; }

        /// <summary>
        ///     Gets/sets all the characters for our given team.  This
        ///     should only be 1 for 1v1 battles and 2 for 2v2 battles
        /// </summary>
        [ProtoMember(2)]
        public List<int> Team { get; set; }

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="TorlaNex.MightAndMayhem.Client.Models.BattleSystem.StartDraftBattleRequestModel" />
        ///     class
        /// </summary>
        public StartDraftBattleRequestModel()
        {
            // As with the regular battle request, Team starts empty so an empty team arriving
            // through protobuf-net reads back as an empty list, not null. Received items are
            // appended to this list.
            Team = new List<int>();
        }
    }
}
