/*
 * Tells a purchase (0) from a donation (1) for alliance transactions.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum AllianceTransactionTypes
	{
		Purchase,
		Donation
	}
}
