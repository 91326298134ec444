/*
 * Protobuf snapshot of a battle: setup data, results, the ordered event log and started and ended
 * flags.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Models.BattleSystem {
    [ProtoContract]
    public class BattleState {
        [ProtoMember(1)]public BattleDataModel BattleData {get; set;}
        [ProtoMember(2)]public BattleResultsModel BattleResults {get; set;}
        [ProtoMember(3)]public List<BattleEvent> BattleEvents {get; set;}
        [ProtoMember(4)]public bool BattleStarted {get; set;}
        [ProtoMember(5)]public bool BattleEnded {get; set;}

        /// <summary>
        /// Appends to the log, keeping the order events arrive in; this works on a new instance
        /// because the constructor creates the list.
        /// </summary>
        public void AddEvent(BattleEvent action) {

            BattleEvents.Add(action);
        }

        public BattleState() {
            BattleEvents = new List<BattleEvent>();
        }
    }
}
