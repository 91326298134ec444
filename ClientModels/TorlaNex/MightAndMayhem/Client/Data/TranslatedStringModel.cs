using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// One string of a language under its numeric id.
    /// </summary>
    [ProtoContract]
    public class TranslatedStringModel
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Text { get; set; }
    }
}
