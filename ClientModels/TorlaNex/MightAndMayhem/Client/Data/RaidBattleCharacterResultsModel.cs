/*
 * Protobuf contract for one character's raid battle result: its id, the damage it took and its
 * remaining health ratio.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class RaidBattleCharacterResultsModel
	{
		[ProtoMember(1)]
		public int CharacterId { get; set; }
		
		[ProtoMember(2)]
		public int DamageTaken { get; set; }
		
		[ProtoMember(3)]
		public float RemainingHealthRatio { get; set; }
    }
}
