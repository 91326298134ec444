/*
 * Serializable protobuf contract pairing an account ID with its friendship entries; the
 * constructor starts Friends as an empty list rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorlaNex.Social.Models;

namespace TorlaNex.Accounts.Models
{
    [ProtoContract]
    public class AccountFriendshipList
    {
        [ProtoMember(1)]
        public int AccountID { get; set; }
        [ProtoMember(2)]
        public List<AccountFriendship> Friends { get; set; }

        public AccountFriendshipList()
        {
            this.Friends = new List<AccountFriendship>();
        }
    }
}
