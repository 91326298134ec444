/*
 * Protobuf error payload pairing an AccountServerResponseCode with a message; tags 1 and 2 fix its
 * wire layout.
 */
using ProtoBuf;
using System;


namespace TorlaNex.Authentication.Client.Models
{
    [ProtoContract]
    public class AuthErrorResponseModel
    {
        [ProtoMember(1)]
        public AccountServerResponseCode ErrorCode { get; set; }
        [ProtoMember(2)]
        public String ResponseMessage { get; set; }
    }
}
