using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// A player's request to join an alliance. Message is used when MessageLanguageId has no valid
    /// value, so fill in Message even when a default text is sent.
    /// </summary>
    [ProtoContractAttribute]
    public class AllianceMembershipRequestModel
    {
        /// <summary>
        /// Desired alliance id.
        /// </summary>
        [ProtoMemberAttribute(1)]
        public int AllianceId { get; set; }


        /// <summary>
        /// Request message. This is either a custom message by the player or a default one coming from the language files.
        /// Used if <see cref="MessageLanguageId"/> does not have a valid value.
        /// </summary>
        [ProtoMemberAttribute(2)]
        public string Message { get; set; }


        /// <summary>
        /// The message language id of the default message.
        /// </summary>
        [ProtoMemberAttribute(3)]
        public int MessageLanguageId { get; set; }
    }
}
