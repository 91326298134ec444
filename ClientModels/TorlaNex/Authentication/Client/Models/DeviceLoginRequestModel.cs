/*
 * Protobuf request naming a device, an account and an application by GUID, under wire tags 1, 2
 * and 3.
 */
using ProtoBuf;
using System;


namespace TorlaNex.Authentication.Client.Models
{
    [ProtoContract]
    public class DeviceLoginRequestModel
    {
        [ProtoMember(1)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(2)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(3)]
        public Guid ApplicationGuid { get; set; }
    }
}
