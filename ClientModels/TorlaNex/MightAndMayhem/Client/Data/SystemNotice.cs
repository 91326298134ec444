/*
 * Holds one notice as public protobuf-net fields, giving both the title and the message as an id
 * and as text, plus a timestamp.
 */
using ProtoBuf;
using System;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class SystemNotice
    {
        [ProtoMember(1)]
        public int TitleId;

        [ProtoMember(2)]
        public int MessageId;

        [ProtoMember(3)]
        public string Title;

        [ProtoMember(4)]
        public string Message;

        [ProtoMember(5)]
        public DateTime Timestamp;
    }
}
