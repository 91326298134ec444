using System;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	/// <summary>
	/// Rules of the Elite Tournament (the draft): its entry fee, how many characters are drafted and
	/// at what level, and the rank and reward that a number of victories earns. The sources give none
	/// of these numbers; the ones below are this client's own.
	/// </summary>
	public static class EliteTournament
	{
		/// <summary>
		/// Gems paid to enter.
		/// </summary>
		public const int EntryFee = 100;

		/// <summary>
		/// Characters drafted before the item picks; a battle fields three of them.
		/// </summary>
		public const int DraftCharacterLimit = 6;

		/// <summary>
		/// Level of every drafted character.
		/// </summary>
		public const int DefaultCharacterLevel = 50;

		/// <summary>
		/// Victories that reach each rank, from the first rank up, and the ranks' titles.
		/// </summary>
		static readonly int[] RankVictories = { 0, 1, 3, 6, 9, 12 };
		static readonly string[] RankTitles = { "Novice", "Soldier", "Knight", "Baron", "Earl", "Duke" };

		static int GetRankIndex(int victories)
		{
			int rank = 0;
			while (rank + 1 < RankVictories.Length && victories >= RankVictories[rank + 1])
				rank++;
			return rank;
		}

		/// <summary>
		/// Title of the rank these victories reach.
		/// </summary>
		public static string GetDraftRank(int victories)
		{
			return RankTitles[GetRankIndex(victories)];
		}

		/// <summary>
		/// Crates the draft pays on ending with these victories: one standard crate a rank, and one
		/// premium crate a rank from the fourth rank up.
		/// </summary>
		public static EliteTournamentReward GetDraftRankRewards(int victories)
		{
			int rank = GetRankIndex(victories);
			return new EliteTournamentReward { StandardCrates = rank + 1, PremiumCrates = Math.Max(0, rank - 2) };
		}
	}
}
