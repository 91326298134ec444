/*
 * Serializable session record whose state is held in the contract member __State and exposed
 * through SessionState, which raises OnSessionStateChanging before storing a new value.
 */
using System;
using ProtoBuf;

namespace TorlaNex.Accounts.Models
{
    [ProtoContract]
    public class AuthSession
    {
        [ProtoMember(1)]
        public Guid SessionGuid { get; set; }
        [ProtoMember(2)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(3)]
        public Guid ApplicationGuid { get; set; }
        [ProtoMember(4)]
        public Guid DeviceGuid { get; set; }
        [ProtoMember(5)]
        public DateTime SessionStart { get; set; }
        [ProtoMember(6)]
        public DateTime? LastActivity { get; set; }
        [ProtoMember(7)]
        public Guid InstanceServerGuid { get; set; }
        [ProtoMember(8)]
        public AuthSessionState __State { get; internal set; }
        public AuthSessionState SessionState
        {
            get
            {
                return __State;
            }
            set
            {
                // Setting the same value does nothing, so subscribers see only real transitions;
                // they run while __State still holds the old state, which they can read from the
                // session.
                if (value != this.__State)
                {
                    if (OnSessionStateChanging != null)
                        OnSessionStateChanging(this, value);
                    this.__State = value;
                }
            }
        }
        public event Action<AuthSession, AuthSessionState> OnSessionStateChanging;
        public AuthSession()
        {
            // New sessions start Inactive, so they are not counted as active until their state is
            // set otherwise.
            __State = AuthSessionState.Inactive;
        }
    }
}
