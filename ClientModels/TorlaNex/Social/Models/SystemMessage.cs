/*
 * Protocol Buffers contract for a timestamped, localized system message and its language ID.
 */
using ProtoBuf;
using System;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class SystemMessage
    {
        [ProtoMember(2)]
        public DateTime Timestamp { get; set; }

        [ProtoMember(3)]
        public int LanguageId { get; set; }

        [ProtoMember(4)]
        public string LocalizedMessage { get; set; }
    }
}
