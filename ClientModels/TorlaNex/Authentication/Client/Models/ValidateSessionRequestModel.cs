/*
 * Session check request made of application, account, device and session GUIDs plus the client IP
 * bytes. ServerGuid is marked ProtoIgnore, so protobuf never sends it and it stays local to each
 * side.
 */
using ProtoBuf;
using System;


namespace TorlaNex.Authentication.Client.Models
{
    [ProtoContract]
    public class ValidateSessionRequestModel
    {
        #region Properties

        [ProtoMember(1)]
        public Guid ApplicationGuid { get; set; }
        [ProtoMember(2)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(3)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(4)]
        public Guid SessionGuid { get; set; }
        [ProtoMember(5)]
        public Byte[] ClientIPAddress { get; set; }
        [ProtoIgnore]
        public Guid ServerGuid { get; set; }

        #endregion Properties
    }
}
