using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    /// Defines a model that represents a change in character health
    /// including damages, regen, buffs or de-buffs
    /// </summary>
    [ProtoContract]
    public class PersistedCharacterHealthModification
    {
        /// <summary>
        /// Gets/sets the name of the ability or attack causing the health modification
        /// </summary>
        [ProtoMember(1)]
        public string SourceName { get; set; }

        /// <summary>
        /// Gets/sets the ID of the character being hit in the current battle
        /// </summary>
        [ProtoMember(2)]
        public Guid TargetCharacterBattleId { get; set; }

        /// <summary>
        /// Gets/sets the amount of damage the target took
        /// </summary>
        [ProtoMember(3)]
        public int DamageAmount { get; set; }

        /// <summary>
        /// Gets/sets the ability ID for the currently referenced ability
        /// </summary>
        [ProtoMember(4)]
        public int SourceId { get; set; }

        /// <summary>
        /// Gets/sets the ability languageId ID for the currently referenced ability
        /// </summary>
        [ProtoMember(5)]
        public int SourceNameLanguageId { get; set; }
    }
}
