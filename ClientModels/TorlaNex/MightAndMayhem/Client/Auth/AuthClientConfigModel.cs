/*
 * Holds the client's login state: device, account and session identifiers, display name,
 * registration and temporary-password flags, and social login details. The constructor gives a new
 * instance empty identifiers and unregistered status.
 */
using TorlaNex.Social.Models;
using ProtoBuf;
using System;

namespace TorlaNex.MightAndMayhem.Client.Auth
{
    /// <summary>
    /// The ProtoMember numbers set the wire layout, so renumbering a property stops older
    /// serialized data from mapping back to it.
    /// </summary>
    [ProtoContract]
    public class AuthClientConfigModel
    {
        [ProtoMember(1)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(2)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(3)]
        public Guid SessionGuid { get; set; }
        [ProtoMember(4)]
        public string DisplayName { get; set; }

        [ProtoMember(5)]
        public bool IsRegistered { get; set; }

        [ProtoMember(6)]
        public SocialNetworkProviders SocialTokenProvider { get; set; }
        [ProtoMember(7)]
        public string SocialLoginToken { get; set; }
        [ProtoMember(8)]
        public string SocialAccountID { get; set; }

        [ProtoMember(9)]
        public string AccountEmail { get; set; }
        [ProtoMember(10)]
        public int AccountID { get; set; }
        [ProtoMember(11)]
        public bool IsTempPassword { get; set; }
        [ProtoMember(12)]
        public string Role { get; set; }
        [ProtoMember(13)]
        public int DisplayNameLanguageId { get; set; }

        /// <summary>
        /// SocialAccountID, AccountEmail and Role are not set here and stay null.
        /// </summary>
        public AuthClientConfigModel()
        {
            // Guid.Empty marks device, account and session as not yet assigned.
            AccountGuid = SessionGuid = Guid.Empty;
            DeviceGuid = Guid.Empty;
            DisplayName = SocialLoginToken = string.Empty;
            DisplayNameLanguageId = 1;
            SocialTokenProvider = SocialNetworkProviders.Facebook;
            IsRegistered = false;
            IsTempPassword = false;
        }
    }
}
