using ProtoBuf;
namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// protobuf-net omits a null Message and a zero MessageLanguageId, so the receiver reads them
    /// back as unset defaults.
    /// </summary>
    [ProtoContract]
    public class EditAllianceAnnouncementModel
    {
        string message;
        /// <summary>
        /// The message content for the alliance's announcement.
        /// </summary>
        [ProtoMember(1)]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        int messageLanguageId;
        /// <summary>
        /// The language of the message content.
        /// </summary>
        [ProtoMember(2)]
        public int MessageLanguageId
        {
            get { return messageLanguageId; }
            set { messageLanguageId = value; }
        }
    }
}
