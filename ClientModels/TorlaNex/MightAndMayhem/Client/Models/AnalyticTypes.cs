/*
 * Marks an analytic as user (0) or system (1).
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum AnalyticTypes
	{
		USER,
		SYSTEM
	}
}
