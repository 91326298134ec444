using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem
{
    /// <summary>
    ///     Defines a model for telling clients information regarding a Horde PHase where a horde character was defeated
    /// </summary>
    [ProtoContract]
    public class HordeCharacterDefeatedModel
    {
        /// <summary>
        ///     Gets the name of the defeated character.
        /// </summary>
        [ProtoMember(1)]
        public string SourceName { get; set; }

        /// <summary>
        ///     Gets/sets the ability ID for the currently referenced ability
        /// </summary>
        [ProtoMember(2)]
        public int SourceId { get; set; }

        /// <summary>
        ///     Gets/sets the ability languageId ID for the currently referenced ability
        /// </summary>
        [ProtoMember(3)]
        public int SourceNameLanguageId { get; set; }
    }
}
