/*
 * Derives a zone's level span from its missions and decides whether the zone is open, using game
 * metadata and the account's completion records.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections.Generic;

public static class ZoneExtensions
{
	public static int[] GetLevelRange(this Zone zone)
	{
		var levels = new List<int>();
		foreach (var m in zone.MissionIDs)
		{
            if (!GameMetadata.Missions.ContainsKey(m))
                continue;
            
            var mission = GameMetadata.Missions[m];
			if (mission == null) continue;

			levels.Add(mission.MissionLevel);
		}

		// Sorting makes the first and last entries the minimum and maximum, and a single mission
		// at level 5 gives the range 5 to 5.
		levels.Sort();

		if (levels.Count == 1)
			return new int[] { levels[0], levels[0] };
		else if (levels.Count > 1)
			return new int[] { levels[0], levels[levels.Count - 1] };

		return new int[] { -1, -1 }; // shouldn't happen
	}

    public static bool IsUnlocked(this Zone zone)
    {
		//Zone very first zone is open!
		if (zone.ID == 1)
		{
			return true;
		}

		// you need to have at least 1 star on any mission in this zone
        if (zone.MissionIDs == null)
		{
			return false;
		}
		else if (zone.MissionIDs.Count <= 0)
		{
			return false;
		}

        // A completion record for any listed mission unlocks the zone, whatever stars it holds.
        foreach (var m in zone.MissionIDs)
		{
            if (Account.account.CompletedMissions.ContainsKey(m))
                return true;
        }

        return false;
    }
}
