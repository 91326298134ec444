using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// The strings of one language, as the server sends them (SendLanguageData): each string under
    /// its numeric id.
    /// </summary>
    [ProtoContract]
    public class LanguageData
    {
        [ProtoMember(1)]
        public int LanguageId { get; set; }

        [ProtoMember(2)]
        public List<TranslatedStringModel> Strings { get; set; }
    }
}
