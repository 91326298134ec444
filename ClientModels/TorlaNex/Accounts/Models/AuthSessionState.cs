/*
 * Lists the states of an authentication session, which protobuf serializes as their integer
 * values.
 */
namespace TorlaNex.Accounts.Models
{
    using ProtoBuf;

    [ProtoContract]
    public enum AuthSessionState
    {
        Inactive = 0,
        PendingActive = 1,
        Active = 2,
        Terminating = 3
    }
}
