/*
 * Protobuf contract summing up a raid battle: a battle Guid, raid and encounter ids, per-enemy
 * results and a round count.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class RaidBattleResultsModel
	{
		[ProtoMember(1)]
		public Guid BattleGuid { get; set; }
		
		[ProtoMember(2)]
		public int RaidId { get; set; }
		
		[ProtoMember(3)]
		public int EncounterId { get; set; }
		
		[ProtoMember(4)]
		public List<RaidBattleCharacterResultsModel> EnemyData { get; set; }
		
		[ProtoMember(5)]
		public int Rounds { get; set; }

        /// <summary>
        /// EnemyData starts as an empty list, so callers can add results without first checking it
        /// for null.
        /// </summary>
        public RaidBattleResultsModel()
        {
			EnemyData = new List<RaidBattleCharacterResultsModel>();
		}
	}
}
