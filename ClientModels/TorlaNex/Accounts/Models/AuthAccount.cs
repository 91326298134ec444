/*
 * Tracks an account's authentication sessions and derives online and offline transitions from
 * them. Sessions are stored by session GUID in AuthSessions; adding one subscribes the account to
 * that session's state-change event, and removing one unsubscribes it. The ActiveSessions counter
 * is moved both by additions and removals here and by state changes reported from the sessions
 * themselves, and OnAccountOnline or OnAccountOffline fire only when it moves between zero and
 * one. Active and Terminating both count as active, so Terminate leaves the count unchanged until
 * the session later becomes Inactive or is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using TorlaNex.Social.Models;

namespace TorlaNex.Accounts.Models
{
    [ProtoContract]
    public class AuthAccount
    {
        [ProtoMember(1)]
        public Guid AccountGuid { get; set; }
        [ProtoMember(2)]
        public int AccountID { get; set; }
        [ProtoMember(3)]
        public string Username { get; set; }
        [ProtoMember(4)]
        public string Password { get; set; }
        [ProtoMember(5)]
        public string Email { get; set; }
        [ProtoMember(6)]
        public DateTime? LastActivityDate { get; set; }
        [ProtoMember(7)]
        public DateTime LastLoginDate { get; set; }
        [ProtoMember(8)]
        public bool IsRegistered { get; set; }
        [ProtoMember(9)]
        public bool IsLockedOut { get; set; }
        [ProtoMember(10)]
        public string DisplayName { get; set; }
        [ProtoMember(11)]
        public bool IsTempPassword { get; set; }
        [ProtoMember(12)]
        public Dictionary<Guid, AuthSession> AuthSessions { get; set; }
        /// <summary>
        /// Excluded from serialization; the constructor starts it as an empty dictionary.
        /// </summary>
        [ProtoIgnore]
        public Dictionary<int, AccountFriendship> Friends { get; set; }

        public event Action<AuthAccount, AuthSession> OnSessionAdded;
        public event Action<AuthAccount, AuthSession> OnSessionRemoved;
        /// <summary>
        /// This event gets triggered when the account has any active session and its not in offline/inactive state
        /// </summary>
        public event Action<AuthAccount> OnAccountOnline;
        /// <summary>
        /// This event gets triggered when the account has no active session or its inactive or offline
        /// </summary>
        public event Action<AuthAccount> OnAccountOffline;

        /// <summary>
        /// Not a ProtoMember, so it is not serialized; every method below that adds, removes,
        /// deactivates or terminates sessions stamps it with the current UTC time.
        /// </summary>
        public DateTime LastActivity { get; set; }

        /// <summary>
        /// Returns false only when the incoming session is Active and AuthSessions already holds an
        /// Active or Terminating session for the same application; that lookup also finds the same
        /// object if it is already stored and active, so re-adding it returns false. A new GUID is
        /// stored, subscribed and counted if Active or Terminating. An existing GUID holding a
        /// different object has the handler moved to the new object and the entry replaced, without
        /// changing ActiveSessions or raising events.
        /// </summary>
        public bool AddApplicationSession(AuthSession session)
        {
            LastActivity = DateTime.UtcNow;
            // An active session is rejected if the application already has an active session
            if (session.SessionState == AuthSessionState.Active)
            {
                AuthSession s = ActiveApplicationSession(session.ApplicationGuid);
                if(s != null)
                    return false; // An active session for the same application already exists
            }

            if (!AuthSessions.ContainsKey(session.SessionGuid))
            {
                session.OnSessionStateChanging += session_OnSessionStateChanging;
                AuthSessions.Add(session.SessionGuid, session);
                if (session.SessionState == AuthSessionState.Active || session.SessionState == AuthSessionState.Terminating)
                {
                    ActiveSessions++;
                    // Example: with no counted sessions, adding an Active one takes ActiveSessions
                    // from 0 to 1 and raises OnAccountOnline; adding a second for another
                    // application takes it to 2 with no event.
                    if (ActiveSessions == 1 && OnAccountOnline != null)
                        OnAccountOnline(this);
                }
                if(OnSessionAdded != null)
                    OnSessionAdded(this, session);
            }
            else
            {
                if (AuthSessions[session.SessionGuid] != session)
                {
                    session.OnSessionStateChanging += session_OnSessionStateChanging;
                    AuthSessions[session.SessionGuid].OnSessionStateChanging -= session_OnSessionStateChanging;
                    AuthSessions[session.SessionGuid] = session;
                }
            }

            return true;
        }

        /// <summary>
        /// Number of active sessions
        /// </summary>
        public int ActiveSessions = 0;
        /// <summary>
        /// This method gets called whenever an active session state is changed. It is used to manage account online and offline states.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="newState"></param>
        void session_OnSessionStateChanging(AuthSession session, AuthSessionState newState)
        {
            LastActivity = DateTime.UtcNow;
            // Called from the AuthSession setter before the session stores newState. A move into
            // Active adds one; a move into Inactive removes one if the count is above zero; a move
            // into Terminating changes nothing, since it is already counted like Active. Example:
            // two active sessions both go Inactive, so the count goes 2 to 1 with no event, then 1
            // to 0 raising OnAccountOffline.
            if (newState == AuthSessionState.Active)
            {
                ActiveSessions++;
                if (ActiveSessions == 1 && OnAccountOnline != null)
                    OnAccountOnline(this);
            }
            else if (newState == AuthSessionState.Inactive)
            {
                // The guard keeps these methods from taking the count below zero.
                if (ActiveSessions > 0)
                {
                    ActiveSessions--;
                    if (ActiveSessions == 0 && OnAccountOffline != null)
                        OnAccountOffline(this);
                }
            }
        }

        /// <summary>
        /// Returns the first session for the application whose state is Active or Terminating, or
        /// null if there is none; with several matches the choice follows dictionary enumeration
        /// order.
        /// </summary>
        public AuthSession ActiveApplicationSession(Guid ApplicationGuid)
        {
            return (from s in AuthSessions.Values
                    where s.ApplicationGuid == ApplicationGuid && (s.SessionState == AuthSessionState.Active || s.SessionState == AuthSessionState.Terminating)
                    select s).FirstOrDefault();
        }

        /// <summary>
        /// Returns every session for the application in any state, as a new list that does not
        /// follow later changes to AuthSessions.
        /// </summary>
        public List<AuthSession> ApplicationSessions(Guid ApplicationGuid)
        {
            return (from s in AuthSessions.Values where s.ApplicationGuid == ApplicationGuid select s).ToList();
        }

        public void RemoveApplicationSession(Guid ApplicationGuid)
        {
            LastActivity = DateTime.UtcNow;
            // Materialized with ToList because RemoveSession deletes from AuthSessions, and
            // removing entries while enumerating the dictionary itself would throw
            // InvalidOperationException.
            List<Guid> sessions = (from s in AuthSessions where s.Value.ApplicationGuid == ApplicationGuid select s.Value.SessionGuid).ToList();
            foreach (Guid sess in sessions)
            {
                RemoveSession(sess);
            }
        }

        public void RemoveInstanceSession(Guid ServerGuid)
        {
            LastActivity = DateTime.UtcNow;
            // Same materialization as above, but sessions are matched by the instance server they
            // run on rather than by application.
            var sessions = (from s in AuthSessions where s.Value.InstanceServerGuid == ServerGuid select s.Value.SessionGuid).ToList();
            foreach (Guid sess in sessions)
            {
                RemoveSession(sess);
            }
        }

        /// <summary>
        /// This will mark any session for this account belonging to the given instance server as inactive without removing them.
        /// </summary>
        /// <param name="ServerGuid"></param>
        public void DeactivateInstanceSession(Guid ServerGuid)
        {
            LastActivity = DateTime.UtcNow;
            // Enumerated lazily because setting SessionState changes only the session objects, not
            // the dictionary. Each change goes through the session's setter, so the state handler
            // decrements the count for every session leaving Active or Terminating.
            var sessions = from s in AuthSessions where s.Value.InstanceServerGuid == ServerGuid select s.Value.SessionGuid;
            foreach (Guid sess in sessions)
            {
                AuthSessions[sess].SessionState = AuthSessionState.Inactive;
            }
        }

        /// <summary>
        /// Sets the session state to inactive but does not remove it.
        /// </summary>
        /// <param name="SessionGuid"></param>
        public void DeactivateSession(Guid SessionGuid)
        {
            LastActivity = DateTime.UtcNow;
            // Unknown GUIDs are ignored; a session that is already Inactive raises no state event
            // because the setter skips equal values.
            if (AuthSessions.ContainsKey(SessionGuid))
            {
                AuthSessions[SessionGuid].SessionState = AuthSessionState.Inactive;
            }
        }

        public void RemoveSession(Guid SessionGuid)
        {
            LastActivity = DateTime.UtcNow;
            if (AuthSessions.ContainsKey(SessionGuid))
            {
                AuthSession session = AuthSessions[SessionGuid];
                // Unsubscribing first means a later state change on the detached object no longer
                // moves this account's counter.
                session.OnSessionStateChanging -= session_OnSessionStateChanging;
                AuthSessions.Remove(SessionGuid);
                // OnSessionRemoved runs before the decrement, so its handlers still see
                // ActiveSessions including a removed active session.
                if(OnSessionRemoved != null)
                    OnSessionRemoved(this, session);
                if ((session.SessionState == AuthSessionState.Active || session.SessionState == AuthSessionState.Terminating) && ActiveSessions > 0)
                {
                    ActiveSessions--;
                    if (ActiveSessions == 0 && OnAccountOffline != null)
                        OnAccountOffline(this);
                }
            }
        }

        public AuthAccount()
        {
            // Starting with empty collections lets the add and remove methods use them without
            // null checks.
            AuthSessions = new Dictionary<Guid,AuthSession>();
            Friends = new Dictionary<int, AccountFriendship>();
            LastActivity = DateTime.UtcNow;
        }

        /// <summary>
        /// Public delegate field rather than an event, so outside code can assign or invoke it
        /// directly; Terminate invokes it after moving a session to Terminating.
        /// </summary>
        public Action<AuthAccount, AuthSession> OnTerminateSession;
        public void Terminate(AuthSession session)
        {
            LastActivity = DateTime.UtcNow;
            // Only Active sessions are terminated; null, Inactive or already Terminating sessions
            // are ignored and no callback runs. The move to Terminating fires the state handler,
            // which leaves ActiveSessions unchanged, so the account stays online.
            if (session != null && session.SessionState == AuthSessionState.Active)
            {
                session.SessionState = AuthSessionState.Terminating;
                if(OnTerminateSession != null)
                    OnTerminateSession(this, session);
            }
        }
    }
}
