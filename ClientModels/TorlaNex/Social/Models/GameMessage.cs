/*
 * Protocol Buffers contract for one inbox message sent from one account ID to another. It carries
 * the type, title, body, a viewed flag and the language of the text fields.
 */
using ProtoBuf;
using System;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class GameMessage
    {
        /// <summary>
        /// MessageId is a string, while the source and destination are int IDs.
        /// </summary>
        [ProtoMember(1)]
        public string MessageId { get; set; }

        [ProtoMember(2)]
        public int DestinationId { get; set; }

        [ProtoMember(3)]
        public int SourceId { get; set; }

        [ProtoMember(4)]
        public MessageTypes MessageType { get; set; }

        [ProtoMember(5)]
        public string SourceName { get; set; }

        [ProtoMember(6)]
        public DateTime Timestamp { get; set; }

        [ProtoMember(7)]
        public string Title { get; set; }

        [ProtoMember(8)]
        public string Message { get; set; }

        [ProtoMember(9)]
        public bool HasViewed { get; set; }

        /// <summary>
        /// Tags 10 and 11 give the languages of SourceName and Message. Changing any tag number
        /// breaks reading of data that was already encoded.
        /// </summary>
        [ProtoMember(10)]
        public int SourceNameLanguageId { get; set; }

        [ProtoMember(11)]
        public int MessageLanguageId { get; set; }
    }
}
