using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// One downloadable asset bundle of the manifest.
    /// </summary>
    [ProtoContract]
    public class GameAssetInfo
    {
        [ProtoMember(1)]
        public int AssetID { get; set; }

        [ProtoMember(2)]
        public string Filename { get; set; }

        [ProtoMember(3)]
        public int Version { get; set; }

        /// <summary>
        /// Size in bytes.
        /// </summary>
        [ProtoMember(4)]
        public long Filesize { get; set; }

        /// <summary>
        /// A required bundle must be present before play starts.
        /// </summary>
        [ProtoMember(5)]
        public bool Required { get; set; }
    }
}
