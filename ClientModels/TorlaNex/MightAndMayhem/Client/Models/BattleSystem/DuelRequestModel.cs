using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// Defines the request model we will use to respond to current
    /// or incoming duels
    /// </summary>
    [ProtoContract]
    public class DuelRequestModel
    {

        /// <summary>
        /// Gets/sets the ID of the duel
        /// </summary>
        [ProtoMember(1)]
        public Guid DuelId { get; set; }

        /// <summary>
        /// Gets/sets the current status of the duel
        /// </summary>
        [ProtoMember(2)]
        public DuelStates DuelStatus { get; set; }

        /// <summary>
        /// Gets/sets the ID of user who sent the request (if available)
        /// </summary>
        [ProtoMember(3)]
        public int SourceID { get; set; }      

        /// <summary>
        /// Gets/sets the ID of the user we are requesting a duel with (if available)
        /// </summary>
        [ProtoMember(4)]
        public int TargetID { get; set; }

        /// <summary>
        /// Gets/sets the name of the user who sent the request (if available)
        /// </summary>
        [ProtoMember(5)]
        public string SourceName { get; set; }

        /// <summary>
        /// Gets/sets the name of the user we are requesting a duel with (if available)
        /// </summary>
        [ProtoMember(6)]
        public string TargetName { get; set; }

        /// <summary>
        /// Gets/sets the name of the language id for the source
        /// </summary>
        [ProtoMember(7)]
        public int SourceLanguageId { get; set; }

        /// <summary>
        /// Gets/sets the name of the language id for the target
        /// </summary>
        [ProtoMember(8)]
        public int TargetLanguageId { get; set; }
    }
}
