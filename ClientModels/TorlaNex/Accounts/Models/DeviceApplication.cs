/*
 * Serializable protobuf link between an application GUID and a device GUID.
 */
using System;
using ProtoBuf;

namespace TorlaNex.Accounts.Models
{
    [ProtoContract]
    public class DeviceApplication
    {
        [ProtoMember(1)]
        public Guid ApplicationGuid { get; set; }
        [ProtoMember(2)]
        public Guid DeviceGuid { get; set; }
    }
}
