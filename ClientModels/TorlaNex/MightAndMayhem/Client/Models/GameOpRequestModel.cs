/*
 * Protobuf message carrying client operations as field 1. The constructor starts Ops as an empty
 * list, so callers can add to it without a null check.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class GameOpRequestModel
    {
        private List<ClientOperationItemModel> _ops;

        public GameOpRequestModel()
        {
            Ops = new List<ClientOperationItemModel>();
        }

        [ProtoMember(1)]
        public List<ClientOperationItemModel> Ops
        {
            get { return _ops; }
            set { _ops = value; }
        }
    }
}
