using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// A chat line in a room, as GameMessage is a message between accounts.
    /// </summary>
    [ProtoContract]
    public class ChatMessage
    {
        [ProtoMember(1)]
        public long MessageId { get; set; }

        [ProtoMember(2)]
        public int RoomId { get; set; }

        [ProtoMember(3)]
        public int SourceId { get; set; }

        [ProtoMember(4)]
        public string SourceName { get; set; }

        [ProtoMember(5)]
        public DateTime Timestamp { get; set; }

        [ProtoMember(6)]
        public string Message { get; set; }

        [ProtoMember(7)]
        public int SourceNameLanguageId { get; set; }

        [ProtoMember(8)]
        public int MessageLanguageId { get; set; }
    }
}
