/*
 * Tournament kinds: Alliance is 0 and Player is 1.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum TournamentTypes
	{
		Alliance,
		Player
	}
}
