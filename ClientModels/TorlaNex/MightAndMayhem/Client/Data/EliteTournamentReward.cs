/*
 * Protobuf contract holding a standard crate count and a premium crate count under tags 1 and 2.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	[ProtoContract]
	public class EliteTournamentReward
	{
		[ProtoMember(1)]
		public int StandardCrates;
		
		[ProtoMember(2)]
		public int PremiumCrates;
	}
}
