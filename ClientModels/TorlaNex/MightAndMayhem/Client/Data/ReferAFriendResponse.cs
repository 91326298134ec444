using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Answer to an entered refer-a-friend code: whether it was valid and whose it is.
    /// </summary>
    [ProtoContract]
    public class ReferAFriendResponse
    {
        [ProtoMember(1)]
        public bool CodeWasValid { get; set; }

        /// <summary>
        /// Display name of the account that owns the code; empty when the code was not valid.
        /// </summary>
        [ProtoMember(2)]
        public string AccountName { get; set; }
    }
}
