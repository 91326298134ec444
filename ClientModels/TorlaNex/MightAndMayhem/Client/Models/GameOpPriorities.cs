/*
 * Op priorities 0 to 4; medium and low alias Normal and Background.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum GameOpPriorities
	{
		Background,
		Normal,
		High,
		Immediate,
		Diagnostic,
		medium = Normal,
		low = Background
	}
}
