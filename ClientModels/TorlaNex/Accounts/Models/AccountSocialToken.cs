/*
 * Protobuf-serializable record linking an account Guid to a social token and its numeric entry ID.
 */
using System;
using ProtoBuf;

namespace TorlaNex.Accounts.Models;

[ProtoContract]
public class AccountSocialToken {
  [ProtoMember(1)]
  public long SocialAccountEntryID { get; set; }

  [ProtoMember(2)]
  public Guid AccountGuid { get; set; }

  [ProtoMember(3)]
  public string SocialToken { get; set; }
}
