using System;
using System.Linq;
using ProtoBuf;

namespace TorlaNex.Accounts.Models
{
    /// <summary>
    /// Member 2 is unused. SourceServer and SourceTaskID are not serialized, so they are lost on
    /// exchange and hold meaning only locally.
    /// </summary>
    [ProtoContract]
    public class FriendshipManagementRequest
    {
        /// <summary>
        /// ID of the account to initiate the request
        /// </summary>
        [ProtoMember(1)]
        public int AccountID { get; set; }
        /// <summary>
        /// ID of the account to send the request to
        /// </summary>
        [ProtoMember(3)]
        public int TargetAccountID { get; set; }
        /// <summary>
        /// A message attached to the request
        /// </summary>
        [ProtoMember(4)]
        public string Message { get; set; }
        /// <summary>
        /// This can indicate whether the request is from a social network and the network friendship for the given account is not yet established on Accounts service.
        /// </summary>
        [ProtoMember(5)]
        public SocialNetworkProviders SocialProvider { get; set; }
        [ProtoIgnore]
        public Guid SourceServer { get; set; }
        [ProtoIgnore]
        public long SourceTaskID { get; set; }
    }
}
