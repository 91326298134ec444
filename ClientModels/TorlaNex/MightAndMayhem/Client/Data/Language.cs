using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// A language the game offers, named in that language.
    /// </summary>
    [ProtoContract]
    public class Language
    {
        [ProtoMember(1)]
        public string LocalizedName { get; set; }
    }
}
