/*
 * Protobuf contract for one character's saved raid state: its id, a float health ratio and the
 * time it died.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class AlliancePersistedRaidCharacterData
	{
		[ProtoMember(1)]
		public int CharacterId { get; set; }
		
		[ProtoMember(2)]
		public float PersistedHealthRatio { get; set; }
		
		[ProtoMember(3)]
		public DateTime TimeOfDeath { get; set; }
	}
}
