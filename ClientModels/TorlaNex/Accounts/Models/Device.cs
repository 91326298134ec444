/*
 * Serializable protobuf record of a device tied to an account by AccountGuid, with its type,
 * service ID, creation date and optional last-seen date.
 */
using System;
using ProtoBuf;

namespace TorlaNex.Accounts.Models
{
    [ProtoContract]
    public class Device
    {
        [ProtoMember(1)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(2)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(3)]
        public SelrolinDeviceTypes DeviceTypeID { get; set; }
        [ProtoMember(4)]
        public string DeviceServiceID { get; set; }
        [ProtoMember(5)]
        public DateTime CreationDate { get; set; }
        [ProtoMember(6)]
        public DateTime? LastSeenDate { get; set; }
    }
}
