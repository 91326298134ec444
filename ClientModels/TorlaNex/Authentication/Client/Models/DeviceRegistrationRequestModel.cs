/*
 * Device registration request usable with both protobuf and .NET serialization. It holds
 * application and device GUIDs, a service ID, a SelrolinDeviceTypes value, device info and the
 * client IP as raw bytes.
 */
using ProtoBuf;
using System;


namespace TorlaNex.Authentication.Client.Models
{
    [ProtoContract, Serializable]
    public class DeviceRegistrationRequestModel
    {
        #region Properties
        [ProtoMember(1)]
        public Guid ApplicationGuid { get; set; }
        [ProtoMember(2)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(3)]
        public String DeviceServiceID { get; set; }
        [ProtoMember(4)]
        public SelrolinDeviceTypes DeviceTypeID { get; set; }
        [ProtoMember(5)]
        public String DeviceInfo { get; set; }
        [ProtoMember(6)]
        public Byte[] ClientIPAddress { get; set; }
        #endregion
    }
}
