/*
 * Carries a display-name change as a protobuf-net contract: the account Guid, the requested name
 * and that name's language id, under tags 1 to 3. No value is checked here, and each is stored
 * exactly as assigned.
 */
using ProtoBuf;
using System;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class SetDisplayNameRequestModel
    {
        #region Members (3)

        private Guid _accountGuid;
        private string _displayName;

        private int _displayNameLanguageId;

        #endregion Members

        #region Properties (3)

        [ProtoMember(1)]
        public Guid AccountGuid
        {
            get { return _accountGuid; }
            set { _accountGuid = value; }
        }

        [ProtoMember(2)]
        public string DisplayName
        {
            get { return _displayName;}
            set { _displayName = value; }
        }

        [ProtoMember(3)]
        public int DisplayNameLanguageId
        {
            get { return _displayNameLanguageId; }
            set { _displayNameLanguageId = value; }
        }

        #endregion Properties
    }
}
