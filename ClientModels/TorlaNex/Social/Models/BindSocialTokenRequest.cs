/*
 * Protocol Buffers contract for a request that links an account to a social network identity. It
 * carries the provider, the access token, the external account ID and a display name.
 */
using ProtoBuf;
using System;

namespace TorlaNex.Social.Models
{
    [ProtoContract]
    public class BindSocialTokenRequest
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }

        [ProtoMember(2)]
        public SocialNetworkProviders Provider { get; set; }

        [ProtoMember(3)]
        public string SocialToken { get; set; }

        [ProtoMember(4)]
        public string SocialAccountID { get; set; }

        [ProtoMember(5)]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gives the language of DisplayName, so the name can be read in the right language.
        /// </summary>
        [ProtoMember(6)]
        public int DisplayNameLanguageId { get; set; }
    }
}
