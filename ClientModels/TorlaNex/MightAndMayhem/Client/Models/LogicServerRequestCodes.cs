/*
 * Request categories 0 to 4; Unknown is last (4), not the default 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum LogicServerRequestCodes
	{
		GameOps,
		AuthenticationOps,
		SocialOps,
		Analytics,
		Unknown
	}
}
