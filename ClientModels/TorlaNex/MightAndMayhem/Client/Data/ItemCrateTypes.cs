/*
 * Item crate tiers valued 0 to 2, None being the default 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ItemCrateTypes
	{
		None,
		Standard,
		Premium
	}
}
