/*
 * Stat kinds 0 to 4; ATK and Attack alias Offense, and DEF aliases Defense.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum StatTypes
	{
		Offense,
		Defense,
		Health,
		Physique,
		Primal,
		ATK = Offense,
		DEF = Defense,
		Attack = Offense
	}
}
