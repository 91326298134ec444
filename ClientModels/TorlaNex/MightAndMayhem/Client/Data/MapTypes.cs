/*
 * Map kinds valued 0 to 5 in declaration order, VERTICAL being 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum MapTypes
	{
		VERTICAL,
		HORIZONTAL,
		FREE,
		LOCKED,
		DISABLED,
		AFO
	}
}
