/*
 * Holds a protobuf-net serializable record for one emote package: its price and currency, level
 * and trophy requirements, display text, icon references and shop availability.
 */
using ProtoBuf;
using TorlaNex.MightAndMayhem.Client.Models;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	/// <summary>
	/// ProtoMember numbers are the wire tags, so renumbering breaks reading previously serialized
	/// packages.
	/// </summary>
	[ProtoContract]
	public class EmotePackage
	{
		[ProtoMember(1)]
		public int EmotePackageID { get; set; }

		[ProtoMember(2)]
		public int LevelRequirement { get; set; }

		[ProtoMember(3)]
		public int TrophyRequirement { get; set; }

		[ProtoMember(4)]
		public int PurchaseCost { get; set; }
		
		/// <summary>
		/// protobuf-net writes this enum as its underlying integer value.
		/// </summary>
		[ProtoMember(5)]
		public CurrencyTypes CurrencyTypeID { get; set; }

		[ProtoMember(6)]
		public string Name { get; set; }

		[ProtoMember(7)]
		public string Description { get; set; }

		[ProtoMember(8)]
		public int Version { get; set; }

		[ProtoMember(9)]
		public int IconID { get; set; }

		[ProtoMember(10)]
		public int IconAtlasID { get; set; }

		[ProtoMember(11)]
		public bool AvailableInShop { get; set; }
	}
}
