/*
 * Holds the session data that authentication returns, as a protobuf-net message, next to two empty
 * request and response classes. AuthSessionResponseModel carries the session, account and device
 * GUIDs, account details, three game version numbers and a role. Each property only reads and
 * writes its private backing field. Two nullable GUIDs for earlier session and device values sit
 * outside the message and exist only in memory.
 */
using System;
using System.Web;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Auth
{
    class AuthRequestModel
    {
    
    }

    class AuthResponseModel
    {

    }

    [ProtoContract]
    public class AuthSessionResponseModel
    {
        private Guid _sessionGuid;
        private Guid _accountGuid;
        private Guid _deviceGuid;
        private bool _isRegistered;
        private string _displayName;
        private int _accountId;
        private string _accountEmail;
        private bool _isTempPassword;
        private int _gameStructureVersion;
        private int _gameBuildVersion;
        private int _gameServerVersion;
        private string _role;

        /// <summary>
        /// Tags 1 to 12 identify each property on the wire. Renumbering or reusing a tag makes
        /// messages written with the old numbers read into the wrong properties.
        /// </summary>
        [ProtoMember(1)]
        public Guid SessionGuid
        {
            get { return _sessionGuid; }
            set { _sessionGuid = value; }
        }

        [ProtoMember(2)]
        public Guid AccountGuid
        {
            get { return _accountGuid; }
            set { _accountGuid = value; }
        }

        [ProtoMember(3)]
        public Guid DeviceGuid
        {
            get { return _deviceGuid; }
            set { _deviceGuid = value; }
        }

        [ProtoMember(4)]
        public bool IsRegistered
        {
            get { return _isRegistered; }
            set { _isRegistered = value; }
        }

        [ProtoMember(5)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [ProtoMember(6)]
        public int AccountID
        {
            get { return _accountId; }
            set { _accountId = value; }
        }

        [ProtoMember(7)]
        public string AccountEmail
        {
            get { return _accountEmail; }
            set { _accountEmail = value; }
        }

        [ProtoMember(8)]
        public bool IsTempPassword
        {
            get { return _isTempPassword; }
            set { _isTempPassword = value; }
        }

        [ProtoMember(9)]
        public int GameStructureVersion
        {
            get { return _gameStructureVersion; }
            set { _gameStructureVersion = value; }
        }

        [ProtoMember(10)]
        public int GameBuildVersion
        {
            get { return _gameBuildVersion; }
            set { _gameBuildVersion = value; }
        }

        [ProtoMember(11)]
        public int GameServerVersion
        {
            get { return _gameServerVersion; }
            set { _gameServerVersion = value; }
        }

        [ProtoMember(12)]
        public string Role
        {
            get { return _role; }
            set { _role = value; }
        }

        /// <summary>
        /// These fields have no ProtoMember tag, so protobuf-net does not write them under this
        /// ProtoContract. After deserialization they are null, since the constructor never sets
        /// them.
        /// </summary>
        [NonSerialized]
        public Guid? OldSessionGuid;

        [NonSerialized]
        public Guid? OldDeviceGuid;

        public AuthSessionResponseModel()
        {
            DeviceGuid = Guid.Empty;
        }
    }
}
