/*
 * Character crate tiers valued 0 to 3, None being the default 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum CharacterCrateTypes
	{
		None,
		Standard,
		Premium,
		Elite
	}
}
