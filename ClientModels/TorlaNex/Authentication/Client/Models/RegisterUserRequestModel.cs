/*
 * Protobuf request for creating an account: display name and its language ID, email, password,
 * salt, social provider, token and account ID, plus account, application, device and session
 * GUIDs. The constructor leaves SessionGuid at Guid.Empty, its default anyway, so a new request
 * has no session until one is set. Tags 1 to 12 fix the wire layout.
 */
using TorlaNex.Social.Models;
using ProtoBuf;
using System;


namespace TorlaNex.Authentication.Client.Models
{
    [ProtoContract]
    public class RegisterUserRequestModel
    {
        public RegisterUserRequestModel()
        {
            SessionGuid = Guid.Empty;
        }

        #region Properties
        [ProtoMember(1)]
        public String DisplayName { get; set; }
        [ProtoMember(2)]
        public String Email { get; set; }
        [ProtoMember(3)]
        public String Password { get; set; }
        [ProtoMember(4)]
        public SocialNetworkProviders SocialProvider { get; set; }
        [ProtoMember(5)]
        public String SocialToken { get; set; }
        [ProtoMember(6)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(7)]
        public Guid ApplicationGuid { get; set; }
        [ProtoMember(8)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(9)]
        public String Salt { get; set; }
        [ProtoMember(10)]
        public Guid SessionGuid { get; set; }
        [ProtoMember(11)]
        public String SocialAccountID { get; set; }
        [ProtoMember(12)]
        public int DisplayNameLanguageId { get; set; }
        #endregion
    }
}
