/*
 * Names three alliance flag icon slots, valued 0, 1 and 2 in order.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum AllianceFlagIconTypes
	{
		Primary,
		Secondary,
		Tertiary
	}
}
