/*
 * Records one alliance log entry as a protobuf-net contract: a timestamp, a literal message and a
 * message id, plus lists of parameter ids, names and name language ids.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class AllianceLog
    {
        private DateTime _timestamp;
        private string _message;
        private int _messageId;

        /// <summary>
        /// The three lists are separate and null until set; nothing here keeps them the same length
        /// or pairs Names with NameLanguageIds by index.
        /// </summary>
        private List<int> _paramIds;
        private List<string> _names;
        private List<int> _nameLanguageIds;

        [ProtoMember(1)]
        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        [ProtoMember(2)]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        [ProtoMember(3)]
        public int MessageId
        {
            get { return _messageId; }
            set { _messageId = value; }
        }

        [ProtoMember(4)]
        public List<int> ParamIds
        {
            get { return _paramIds; }
            set { _paramIds = value; }
        }

        [ProtoMember(5)]
        public List<string> Names
        {
            get { return _names; }
            set { _names = value; }
        }

        [ProtoMember(6)]
        public List<int> NameLanguageIds
        {
            get { return _nameLanguageIds; }
            set { _nameLanguageIds = value; }
        }
    }
}
