/*
 * Order status values 0 to 10, with FULFILLED an alias of Fulfilled (8).
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum OrderStatusCodes
	{
		None,
		Pending,
		Failed,
		Verified,
		Closed,
		Invalid,
		Submitted,
		VerifiedAndConsumed,
		Fulfilled,
		DeliveryDelayed,
		Validated,
		FULFILLED = Fulfilled
	}
}
