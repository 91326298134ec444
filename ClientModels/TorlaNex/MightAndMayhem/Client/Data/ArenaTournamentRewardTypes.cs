/*
 * Arena tournament reward kinds valued 0 to 5, with None an alias of NONE.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ArenaTournamentRewardTypes
	{
		NONE,
		STANDARD_CHEST,
		STANDARD_ITEM_CRATE,
		STANDARD_CHARACTER_CRATE,
		PREMIUM_ITEM_CRATE,
		PREMIUM_CHARACTER_CRATE,
		None = NONE
	}
}
