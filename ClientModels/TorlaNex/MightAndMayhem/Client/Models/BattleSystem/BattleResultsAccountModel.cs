/*
 * Protobuf record of one account's battle outcome: victory, trophy change, loot, lost character
 * Guids and reward chests.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem {
    [ProtoContract]
    public class BattleResultsAccountModel {
        [ProtoMember(1)] public int Id {get; set;}
        [ProtoMember(2)] public string Name {get; set;}
        [ProtoMember(3)] public bool Victory {get; set;}
        [ProtoMember(4)] public bool BoostConsumed {get; set;}
        [ProtoMember(5)] public int TrophyAdjustment {get; set;}
        [ProtoMember(6)] public int BonusLoot {get; set;}
        [ProtoMember(7)] public List<Guid> Losses {get; set;}
        /// <summary>
        /// Tags jump from 7 to 9; any new member must take an unused tag, since protobuf matches
        /// fields by tag number.
        /// </summary>
        [ProtoMember(9)] public bool Processed {get; set;}
        [ProtoMember(10)] public int NameLanguageId {get; set;}
        [ProtoMember(11)] public int AutoBoostAmount {get; set;}
        [ProtoMember(12)] public List<BattleRewardModel> Rewards {get; set;}

        /// <summary>
        /// Both lists start empty so code can add losses and rewards without null checks.
        /// </summary>
        public BattleResultsAccountModel() {
            Losses = new List<Guid>();
            Rewards = new List<BattleRewardModel>();
        }
    }
}
