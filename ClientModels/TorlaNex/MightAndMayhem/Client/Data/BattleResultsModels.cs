/*
 * Protobuf-serializable result records for raid encounters. A boss result carries the battle's
 * ids, a victory flag, a team role, and one BossEncounterCharacterModel per enemy recording the
 * damage it took and whether it was defeated. A solo result holds only the ids and the victory
 * flag.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
    public class BossEncounterResultsModel
    {
        [ProtoMember(1)] public Guid BattleGuid { get; set; }
        [ProtoMember(2)] public int RaidId { get; set; }
        [ProtoMember(3)] public int EncounterId { get; set; }
        [ProtoMember(4)] public int SourceId { get; set; }
        [ProtoMember(5)] public List<BossEncounterCharacterModel> EnemyData { get; set; }
        [ProtoMember(6)] public bool Victory { get; set; }
        [ProtoMember(7)] public TeamRoles Role { get; set; }

        public BossEncounterResultsModel()
        {
            // New instances start with an empty list, so callers can add enemies without a null
            // check.
            EnemyData = new List<BossEncounterCharacterModel>();
        }
    }

    [ProtoContract]
    public class BossEncounterCharacterModel
    {
        [ProtoMember(1)] public Guid BattleCharacterGuid { get; set; }
        [ProtoMember(2)] public int DamageTaken { get; set; }
        [ProtoMember(3)] public bool Defeated { get; set; }

        public BossEncounterCharacterModel()
        {

        }
    }

    [ProtoContract]
    public class SoloEncounterResultsModel
    {
        [ProtoMember(1)] public Guid BattleGuid { get; set; }
        [ProtoMember(2)] public int RaidId { get; set; }
        [ProtoMember(3)] public int EncounterId { get; set; }
        [ProtoMember(4)] public int SourceId { get; set; }
        /// <summary>
        /// Tags 1 to 4 here match the boss model, but Victory sits at tag 5, where the boss model
        /// keeps EnemyData, so the two models cannot be read as each other on the wire.
        /// </summary>
        [ProtoMember(5)] public bool Victory { get; set; }

        public SoloEncounterResultsModel()
        {}
    }
}
