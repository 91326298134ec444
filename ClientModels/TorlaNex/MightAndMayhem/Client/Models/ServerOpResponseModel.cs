/*
 * Protobuf message returning server operations as field 1, mirroring the client operation request.
 * The constructor starts Ops as an empty list rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class ServerOpResponseModel
    {
        private List<ServerOperationItemModel> _ops;

        public ServerOpResponseModel()
        {
            Ops = new List<ServerOperationItemModel>();
        }

        [ProtoMember(1)]
        public List<ServerOperationItemModel> Ops
        {
            get { return _ops; }
            set { _ops = value; }
        }
    }
}
