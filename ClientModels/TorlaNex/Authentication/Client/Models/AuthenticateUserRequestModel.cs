/*
 * Protobuf login request holding application and device GUIDs, email and password, social
 * provider, token and account ID, and session and account GUIDs. The constructor sets SessionGuid
 * to Guid.Empty, its default anyway, so a new request carries no session until one is assigned.
 * The ProtoMember numbers are the wire tags and must stay unchanged for the receiver to decode
 * each field.
 */
using TorlaNex.Social.Models;
using ProtoBuf;
using System;


namespace TorlaNex.Authentication.Client.Models
{
    [ProtoContract]
    public class AuthenticateUserRequestModel
    {
        public AuthenticateUserRequestModel()
        {
            SessionGuid = Guid.Empty;
        }

        [ProtoMember(1)]
        public Guid ApplicationGuid { get; set; }
        [ProtoMember(2)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(3)]
        public String Email { get; set; }
        [ProtoMember(4)]
        public String Password { get; set; }
        [ProtoMember(5)]
        public SocialNetworkProviders SocialProvider { get; set; }
        [ProtoMember(6)]
        public String SocialNetworkToken { get; set; }
        [ProtoMember(7)]
        public Guid SessionGuid { get; set; }
        [ProtoMember(8)]
        public String SocialAccountID { get; set; }
        [ProtoMember(9)]
        public Guid AccountGuid { get; set; }
    }
}
