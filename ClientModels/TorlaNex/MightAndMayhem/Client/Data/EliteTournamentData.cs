using System.Collections.Generic;
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	/// <summary>
	/// Represents the persistent Elite Tournament data stored with a user profile
	/// </summary>
	[ProtoContract]
	public class EliteTournamentData
	{
		/// <summary>
		/// Equipped character IDs, mapped to the character type IDs that must be fulfilled
		/// </summary>
		[ProtoMember(1)]
		public Dictionary<int, List<int>> EquippedDraftCharacters { get; set; }

		/// <summary>
		/// Battle boosts drafted since the last Elite Tournament
		/// </summary>
		[ProtoMember(2)]
		public List<int> DraftedBattleBoosts { get; set; }

		/// <summary>
		/// The number of current victories in the Elite Tournament
		/// </summary>
		[ProtoMember(3)]
		public int CurrentVictories { get; set; }

		/// <summary>
		/// True if the player has started drafting a team for the Elite Tournament
		/// </summary>
		[ProtoMember(4)]
		public bool DraftStarted { get; set; }

		/// <summary>
		/// True if the player has finished drafting a team for the Elite Tournament
		/// </summary>
		[ProtoMember(5)]
		public bool DraftCompleted { get; set; }

		/// <summary>
		/// Items drafted for the Elite Tournament, used to prevent duplicate items
		/// </summary>
		[ProtoMember(6)]
		public List<int> DraftedItems { get; set; }

		/// <summary>
		/// Optional characters being presented to the player
		/// </summary>
		[ProtoMember(7)]
		public List<int> CharacterOptions { get; set; }
	}
}
