/*
 * Mission kinds numbered 1 to 8, CAMPAIGN first; none is 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum MissionTypes
	{
		CAMPAIGN = 1,
		CAMPAIGN_BOSS,
		QUESTBOT,
		CAMPAIGN_MINIBOSS,
		AFO,
		HeroChallenge,
		Mayhem,
		Normal
	}
}
