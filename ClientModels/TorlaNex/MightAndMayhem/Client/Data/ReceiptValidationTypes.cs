/*
 * Picks production (0) or sandbox (1) receipt validation.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ReceiptValidationTypes
	{
		Production,
		Sandbox
	}
}
