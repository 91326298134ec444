using System;

using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	/// <summary>
	/// This is the DTO that is sent for each achievement. It links the achievement with
	/// progress data.
	/// </summary>
	[ProtoContract]
	public class AchievementData
	{
		/// <summary>
		/// Field numbers 1 to 4 define the wire format; changing or reusing one breaks exchange
		/// with the server.
		/// </summary>
		[ProtoMember(1)]
		public int AcheivementID { get; set; }
		
		[ProtoMember(2)]
		public int Rank { get; set; }
		
		/// <summary>
		/// Rewarded is an int, not a bool, so values beyond 0 and 1 survive the round trip.
		/// </summary>
		[ProtoMember(3)]
		public int Rewarded { get; set; }
		
		[ProtoMember(4)]
		public int Progress { get; set; }
	}
}
