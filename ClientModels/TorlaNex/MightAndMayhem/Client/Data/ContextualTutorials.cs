/*
 * Tutorial identifiers grouped in blocks of 256, with each block's first member at n × 256 + 1.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ContextualTutorials
	{
		/// <summary>
		/// A value's group is value / 256 and its slot is value % 256, so Barracks_Training 1028 is
		/// group 4, slot 4; no member is 0.
		/// </summary>
		BattleMap_CampaignUnlocked = 1,
		BattleMap_ArenaUnlocked = 2,
		BattleMap_TournamentUnlocked = 3,
		BattleMap_WorldEventsUnlocked = 4,
		BattleMap_AlliancesUnlocked = 5,
		/// <summary>
		/// A new tutorial goes in the gap before the next block's start, for example 6 to 256 after
		/// BattleMap_AlliancesUnlocked, so that no value crosses into another group.
		/// </summary>
		Watchtower_FirstTime = 257,
		Watchtower_ProgressionReward1 = 258,
		Watchtower_ProgressionReward2 = 259,
		Watchtower_ProgressionReward3 = 260,
		MissionSelect_FirstTime = 513,
		MissionSelect_BattleBoost = 514,
		MainMenu_Registration = 769,
		Barracks_Boosting = 1025,
		Barracks_Equipping = 1026,
		Barracks_Evolving = 1027,
		Barracks_Training = 1028,
		Tally_Revive = 1281,
		Alliance_FirstTime = 1537,
		Alliance_FirstRaid = 1538,
		Alliance_FirstEncounter = 1539,
		Alliance_FirstBattle = 1540,
		Alliance_Leaderboards = 1541,
		Alliance_Boosts = 1542,
		Alliance_FirstBoss = 1543,
		Alliance_FirstHorde = 1544,
		Alliance_FirstRoles = 1545,
		AllianceSelect_FirstTime = 1793,
		AllianceSelect_AllianceCreated = 1794,
		/// <summary>
		/// Group 8 starts at 2049.
		/// </summary>
		FIRST_BOSS_SPAWN = 2049,
		FIRST_HORDE = 2050,
		AllianceRaidBoss_1 = 2051,
		AllianceRaidHorde_1 = 2052,
		Campaign = 2053,
		WorldEvents = 2054,
		Tournament = 2055,
		AllianceRaids = 2056,
		Arena = 2057,
		Tutorial_SpeedUp_3_SkullIcon = 2058,
		CHOOSE_BATTLE_ROLE = 2059,
		Z1_Watchtower_3v3 = 2060
	}
}
