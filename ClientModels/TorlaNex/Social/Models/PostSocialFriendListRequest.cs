/*
 * Protocol Buffers request that posts a list of external social account IDs for one account and
 * one provider.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class PostSocialFriendListRequest
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }

        [ProtoMember(2)]
        public SocialNetworkProviders Provider { get; set; }

        /// <summary>
        /// This list is not initialized, so it stays null unless a caller sets it.
        /// </summary>
        [ProtoMember(3)]
        public List<string> SocialAccountIDs { get; set; }
    }
}
