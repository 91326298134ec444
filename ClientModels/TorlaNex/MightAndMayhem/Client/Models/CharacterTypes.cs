/*
 * Character roles numbered 1 to 5, Tank first; none is 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum CharacterTypes
	{
		Tank = 1,
		Speed,
		Melee,
		Heal,
		Ranged
	}
}
