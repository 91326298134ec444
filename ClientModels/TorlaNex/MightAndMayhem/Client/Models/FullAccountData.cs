/*
 * Protobuf bundle of an account's data with a string profile map and per-statistic integer counts.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Data;

namespace TorlaNex.MightAndMayhem.Client.Models {
    [ProtoContract]
    public class FullAccountData {
        [ProtoMember(1)] public AccountData account {get; set;}
        [ProtoMember(2)] public Dictionary<string, string> profile {get; set;}
        [ProtoMember(3)] public Dictionary<AccountStatistics, int> stats {get; set;}

        /// <summary>
        /// All three members start non-null, so a new instance can be filled or read without null
        /// checks.
        /// </summary>
        public FullAccountData() { 
            account = new AccountData();
            profile = new Dictionary<string, string>();
            stats = new Dictionary<AccountStatistics, int>();
        }
    }
}
