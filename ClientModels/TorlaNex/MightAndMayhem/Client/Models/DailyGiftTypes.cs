/*
 * Daily gift kinds valued 0 to 2, Chest being 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum DailyGiftTypes
	{
		Chest,
		AdminChest,
		DailyChest
	}
}
