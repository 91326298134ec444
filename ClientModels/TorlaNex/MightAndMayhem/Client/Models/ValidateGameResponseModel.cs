/*
 * Protobuf response reporting game, metadata and server build numbers, a metadata hash as raw
 * bytes and a SystemOffline flag in fields 1 to 5. The class only carries these values and makes
 * no comparison itself.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models
{
    [ProtoContract]
    public class ValidateGameResponseModel
    {
        private int _gameVersion;
        private int _metadataVersion;
        private int _serverBuild;
        private byte[] _metadataHash;
        private bool _systemOffline;

        [ProtoMember(1)]
        public int GameVersion
        {
            get { return _gameVersion; }
            set { _gameVersion = value; }
        }

        [ProtoMember(2)]
        public int MetadataVersion
        {
            get { return _metadataVersion; }
            set { _metadataVersion = value; }
        }

        [ProtoMember(3)]
        public int ServerBuild
        {
            get { return _serverBuild; }
            set { _serverBuild = value; }
        }

        /// <summary>
        /// The getter and setter hand over the same array reference, so changes made to its bytes
        /// through one holder are seen by the other.
        /// </summary>
        [ProtoMember(4)]
        public byte[] MetadataHash
        {
            get { return _metadataHash; }
            set { _metadataHash = value; }
        }

        [ProtoMember(5)]
        public bool SystemOffline
        {
            get { return _systemOffline; }
            set { _systemOffline = value; }
        }
    }
}
