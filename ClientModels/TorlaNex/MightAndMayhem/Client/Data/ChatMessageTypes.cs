/*
 * Chat message kinds valued 0 to 4, Unknown being the default 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ChatMessageTypes
	{
		Unknown,
		Player,
		System,
		Itemlink,
		Characterlink
	}
}
