/*
 * Protobuf-net message pairing an integer ID, name, description and AnalyticTypes value. The
 * ProtoMember numbers 1 to 4 identify each field on the wire, not the property names, so
 * renumbering them breaks existing serialized data.
 */
using System;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class AnalyticData
    {
        private int _id;
        private string _name;
        private string _description;
        private AnalyticTypes _type;

        [ProtoMember(1)]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(3)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ProtoMember(4)]
        public AnalyticTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
