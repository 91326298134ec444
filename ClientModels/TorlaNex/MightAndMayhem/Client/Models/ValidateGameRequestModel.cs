/*
 * Protobuf request naming the device type in field 1 and the application GUID in field 2.
 * Serialization follows these tags, not the property or field names.
 */
using System;
using TorlaNex.Authentication.Client.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class ValidateGameRequestModel
    {
        private SelrolinDeviceTypes _deviceTypeID;
        private Guid _gameApplicationGuid;

        [ProtoMember(1)]
        public SelrolinDeviceTypes DeviceTypeID
        {
            get { return _deviceTypeID; }
            set { _deviceTypeID = value; }
        }

        [ProtoMember(2)]
        public Guid ApplicationGuid
        {
            get { return _gameApplicationGuid; }
            set { _gameApplicationGuid = value; }
        }
    }
}
