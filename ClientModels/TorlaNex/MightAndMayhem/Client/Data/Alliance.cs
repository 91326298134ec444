/*
 * Declares protobuf-net data shapes for alliance state: member transaction totals, achievement
 * definitions and progress, boost start times and flag icons. The classes hold only properties,
 * and each ProtoMember number identifies its value on the wire.
 */
using ProtoBuf;
using System;
using System.Web;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    [ProtoContract]
	public class AllianceMemberTransactionTotal
	{
		/// <summary>
		/// Tag numbers, not property names or order, identify fields in serialized data, so
		/// changing one breaks reading data written with the old number.
		/// </summary>
		[ProtoMember(1)]
		public int AccountId { get; set; }

		[ProtoMember(3)]
		public AllianceTransactionTypes TransactionType { get; set; }

		[ProtoMember(4)]
		public int Gems { get; set; }

		[ProtoMember(5)]
		public int Gold { get; set; }

		[ProtoMember(6)]
		public int Rank { get; set; }
	}

	[ProtoContract]
	public class AllianceAchievement
	{
		[ProtoMember(1)]
		public int Id { get; set; }
		[ProtoMember(2)]
		public string Name { get; set; }
		[ProtoMember(3)]
		public string Description { get; set; }
		[ProtoMember(4)]
		public int Goal { get; set; }
		[ProtoMember(5)]
		public int Reward { get; set; }
		[ProtoMember(6)]
		public int LevelRequirement { get; set; }
		[ProtoMember(7)]
		public int IconId { get; set; }
		[ProtoMember(8)]
		public int IconAtlasId { get; set; }
	}

	/// <summary>
	/// Holds per-achievement progress state, unlike AllianceAchievement, which holds name, goal and
	/// reward fields.
	/// </summary>
	[ProtoContract]
	public class AllianceAchievementData
	{
		[ProtoMember(1)]
		public int Id { get; set; }
		[ProtoMember(2)]
		public int Progress { get; set; }
		[ProtoMember(3)]
		public bool HasCompleted { get; set; }
	}

	[ProtoContract]
	public class AllianceBoostData
	{
		[ProtoMember(1)]
		public int Id { get; set; }
		[ProtoMember(2)]
		public DateTime StartTime { get; set; }
	}

	[ProtoContract]
	public class AllianceFlagIcon
	{
		[ProtoMember(1)]
		public int Id { get; set; }
		[ProtoMember(2)]
		public int AtlasId { get; set; }
		[ProtoMember(3)]
		public int IconId { get; set; }
		/// <summary>
		/// Enum values are written as their integer values, so renumbering AllianceFlagIconTypes
		/// members changes what stored data means.
		/// </summary>
		[ProtoMember(4)]
		public AllianceFlagIconTypes Type { get; set; }
	}
}
