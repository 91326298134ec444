/*
 * Wraps one CharacterData, exposed as UnlockedCharacter, in a protobuf-net contract; the value is
 * null unless set.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class CastleUpgradeDataModel
    {
        private CharacterData _characterData;

        [ProtoMember(1)]
        public CharacterData UnlockedCharacter
        {
            get { return _characterData; }
            set { _characterData = value; }
        }
    }
}
