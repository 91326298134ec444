/*
 * Protobuf message holding an announcement's title, body and link as strings in fields 1 to 3.
 * Nothing here checks or parses the link, and any field may be null.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class SystemAnnouncement
    {
        private string _title;
        private string _body;
        private string _link;

        [ProtoMember(1)]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [ProtoMember(2)]
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        [ProtoMember(3)]
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }
    }
}
