/*
 * Mission error kinds 0 to 4, USER_CANCELED being the default 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum MissionErrorTypes
	{
		USER_CANCELED,
		MISSION_ACTIVE,
		MISSION_ON_COOLDOWN,
		INVALID_TEAM,
		SYSTEM_ERROR
	}
}
