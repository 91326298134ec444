/*
 * Protobuf contract for a raid battle round, using the same battle, raid and encounter keys as the
 * results model but carrying no round count.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class RaidBattleRoundModel
	{
		[ProtoMember(1)]
		public Guid BattleGuid { get; set; }
		
		[ProtoMember(2)]
		public int RaidId { get; set; }
		
		[ProtoMember(3)]
		public int EncounterId { get; set; }
		
		[ProtoMember(4)]
		public List<RaidBattleCharacterResultsModel> EnemyData { get; set; }

		/// <summary>
		/// EnemyData starts empty so enemy entries can be added at once.
		/// </summary>
		public RaidBattleRoundModel()
		{
			EnemyData = new List<RaidBattleCharacterResultsModel>();
		}
	}
}
