/*
 * Leaderboard kinds numbered 1 to 12, Account_Now first; none is 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum LeaderboardTypes
	{
		Account_Now = 1,
		Account_Recent,
		Account_AllTime,
		Alliance_Now,
		Alliance_Recent,
		Alliance_AllTime,
		Account_Friends,
		Local_Player,
		Global_Player,
		Local_Alliance,
		Global_Alliance,
		Trophies
	}
}
