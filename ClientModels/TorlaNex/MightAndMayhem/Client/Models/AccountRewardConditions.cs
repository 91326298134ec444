/*
 * Conditions for account rewards, valued 0 to 8 in declaration order.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum AccountRewardConditions
	{
		RAF_Castle3,
		RAF_Castle5,
		RAF_Castle7,
		RAF_Castle9,
		ArenaSeasonReward,
		HasBarney,
		LinkedGoogle,
		LinkedFacebook,
		LinkedAmazon
	}
}
