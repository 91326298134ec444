using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MissionExtensions
{
    public enum MissionDifficulties
    {
        Invalid = 0,
        Normal = 1,
        Heroic = 2,
        Champion = 3
    }

    /// <summary>
    /// Returns 0 for a mission with no completion record, which is below Normal.
    /// </summary>
    public static int CurrentDifficulty(this Mission mission)
    {
        if (!Account.account.CompletedMissions.ContainsKey(mission.ID))
            return 0;

        return Account.account.CompletedMissions[mission.ID].CurrentDifficulty;
    }

    public static void SetCurrentDifficulty(this Mission mission, int value)
    {
        if (!Account.account.CompletedMissions.ContainsKey(mission.ID))
        {
            // We can't SET the difficulty on a mission we've never completed before
            var completedMission = new CompletedMission();
            completedMission.MissionID = mission.ID;
            completedMission.CurrentDifficulty = value;
            completedMission.StarsEarned = new List<int>(){ 0, 0, 0 };
            completedMission.DateCompleted = ServerTime.Now.DateTimeToInt();
            Account.account.CompletedMissions.Add(mission.ID, completedMission);
            return;
        }

        //Only bump the current if it's higher
        if (value > Account.account.CompletedMissions[mission.ID].CurrentDifficulty)
            Account.account.CompletedMissions[mission.ID].CurrentDifficulty = value;
    }

    public static int GetStarsForDifficulty(this Mission mission, MissionDifficulties difficulty)
    {
        // Reading stars for a mission with no completion record returns zero and creates no record.
        if (!Account.account.CompletedMissions.ContainsKey(mission.ID))
        {
            // We can't GET from a mission we've never completed before
            return 0;
        }
        try
        {
            return Account.account.CompletedMissions[mission.ID].GetStarsForDifficulty((int)difficulty);
        }
        catch
        {
            return 0;
        }
    }

    public static void SetStarsForDifficulty(this Mission mission, MissionDifficulties difficulty, int value)
    {
        if (!Account.account.CompletedMissions.ContainsKey(mission.ID))
        {
            // We can't SET the difficulty on a mission we've never completed before
            var completedMission = new CompletedMission();
            completedMission.MissionID = mission.ID;
            // A new record takes the difficulty the stars were earned on.
            completedMission.CurrentDifficulty = (int)difficulty;
            completedMission.StarsEarned = new List<int>() { 0, 0, 0 };
            completedMission.DateCompleted = ServerTime.Now.DateTimeToInt();
            Account.account.CompletedMissions.Add(mission.ID, completedMission);
        }

        var cm = Account.account.CompletedMissions[mission.ID];
        // Stars only go up; a lower score never replaces a better one.
        if(cm.GetStarsForDifficulty((int)difficulty) < value)
            cm.SetStarsForDifficulty((int)difficulty, value);
    }

    public static int[] GetReward(this Mission mission, int difficulty, int selectedTeamLevel)
    {
        var multiplier = 1;

        var missionLevel = mission.MissionLevel;
        // For higher levels the level gap is wider
        // so you don't have to grind zero progress on the same level
        // if you change teams or get higher level
        if (difficulty == (int)MissionDifficulties.Heroic)
            missionLevel += 7;
        if (difficulty == (int)MissionDifficulties.Champion)
            missionLevel += 15;

        // If you've already won at this difficulty...
        var bonusCompleted = mission.CurrentDifficulty() >= difficulty;
        if (bonusCompleted)
        {
            var unadjustedMissionLevel = missionLevel;

            // Choose my difficulty...
            var level = Account.MaxLevel();
            foreach(var c in mission.Team)
            {
                if (c == null) continue;
                level += c.Level + ( difficulty == (int)MissionDifficulties.Heroic ? 7 : 0 ) + ( difficulty == (int)MissionDifficulties.Champion ? 15: 0 );
            }
            // Example: selected 40, summed 30, mission level 25 gives delta 10 and level (25 - 10)
            // / 2 = 7.
            int levelDelta = Math.Max(0, selectedTeamLevel - level);
            // The min level is 1 but 
            // you have to fight 2 levels above your mission to progress that 1 level
            missionLevel = Math.Max(1,(missionLevel - levelDelta) / 2);

            // The min level is 1
            // Anyone easy modding above level 20 gets 0 progress
            // Only heroic and champ will let you do this
            if (levelDelta > 20)
                missionLevel = 0;

            if( missionLevel == 0 )
                multiplier = 0; // Anyone that can breeze above this level gets no progress.
        } else
        {
            if (mission.MissionType == MissionTypes.HeroChallenge)
                multiplier = Constants.GLOBAL ? 3 : 5;
            else if (mission.MissionType == MissionTypes.Mayhem)
                multiplier = Constants.GLOBAL ? 3 : 5;
        }


        var orbs = DataUtils.ConvertLevelToOrbs(missionLevel) * multiplier;
        // Gold is the level's gold value times 5, on top of the multiplier.
        var gold = DataUtils.ConvertLevelToGold(missionLevel) * 5 * multiplier;

        // Index 0 is orbs, index 1 is gold.
        return new int[] {orbs, gold};
    }

    public static bool IsUnlocked(this Mission mission)
    {
        var m = Account.account;
        // The mission itself must have a completion record, and so must every prerequisite.
        if (!m.CompletedMissions.ContainsKey(mission.ID))
            return false;

        foreach(var id in mission.PrereqMissionIDs)
        {
            if (!m.CompletedMissions.ContainsKey(id))
                return false;
        }

        return true;
    }

    public static bool HasCompleted(this Mission mission)
    {
        if (!Account.account.CompletedMissions.ContainsKey(mission.ID))
            return false;

        if (Account.account.CompletedMissions[mission.ID].CurrentDifficulty < (int)MissionDifficulties.Normal)
            return false;

        return true;
    }
}
