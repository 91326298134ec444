/*
 * Shows the results of one alliance raid encounter: raid and encounter names, difficulty, time
 * taken, outcome, banner, type icon and a ranked list of contributions drawn as scaled bars. Show
 * caches the log data in a static that Awake reads. Awake closes the menu at once if that data or
 * the alliance member list is missing. Members still in the alliance get their own rows, sorted by
 * contribution, while the contributions and revives of everyone else are pooled into one final
 * row. CreateContributionLog clones a row template and fills its children by GameObject name.
 */
#region USING STATEMENTS

using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

#endregion USING STATEMENTS

public class ModalEncounterLog : UI_Menu 
{
    #region PUBLIC VARIABLE DECLARATIONS

    #region INSPECTOR VARS

    public GameObject LogTemplate;
    public Image EncounterTypeIcon;

    public RawImage Banner;

    public LocalizedText RaidName;
    public LocalizedText EncounterName;
    public LocalizedText Difficulty;
    public LocalizedText CompletionTime;
    public LocalizedText Status;

    public static ModalEncounterLog ActiveInstance;

	#endregion INSPECTOR VARS

    #region EVENTS
    
	#endregion EVENTS

    #endregion PUBLIC VARIABLE DECLARATIONS

    #region PRIVATE VARIBALE DECLARATIONS

    private static AllianceRaidEncounterLogData cachedData;

    #endregion PRIVATE VARIABLE DECLARATIONS

    #region PUBLIC STATIC METHODS

    public static void Show(AllianceRaidEncounterLogData data)
    {
        // Cached before the open check, so a call while a log is open replaces the data without
        // changing the rows already built.
        cachedData = data;

        if (ActiveInstance != null)
            return;

        UI_Menu.Display("ModalEncounterLog", false);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();
    }

    #endregion PUBLIC STATIC METHODS

    #region UNITY CLASS METHODS

    protected override void Awake()
    {
        base.Awake();

        if (cachedData == null || Account.Alliance == null || Account.Alliance.Members == null)
        {
            Close();
            return;
        }

        ActiveInstance = this;

        LogTemplate.SetActive(false);

        var encounter = GameMetadata.AllianceRaidEncounters[cachedData.EncounterId];
        var raid = GameMetadata.AllianceRaids[encounter.RaidId];

        RaidName.SetText(raid.NameId, StringContainers.Local);
        EncounterName.SetText(encounter.NameId, StringContainers.Local);
        // Chooses between two localized string ids depending on Victory.
        Status.SetText(cachedData.Victory ? 305 : 304, StringContainers.Local);
        // The time shown is EndTime minus StartTime.
        CompletionTime.SetText(DisplayUtils.TimespanToLocalizedString(cachedData.EndTime - cachedData.StartTime), StringContainers.Local);

        // Only difficulties 1 to 3 set the text; any other value leaves the label unchanged.
        switch(cachedData.Difficulty)
        {
            case 1:
                Difficulty.SetText(298, StringContainers.Local);
                break;

            case 2:
                Difficulty.SetText(299, StringContainers.Local);
                break;

            case 3:
                Difficulty.SetText(300, StringContainers.Local);
                break;
        }

        DisplayUtils.SetRegionBanner(encounter.BannerId, Banner);

        // Battle types other than RaidBoss and RaidWave keep the icon's current sprite.
        switch (encounter.BattleType)
        {
            case BattleTypes.RaidBoss:
                EncounterTypeIcon.sprite = SpriteMap.GetSprite("icon_boss_flat");
                break;

            case BattleTypes.RaidWave:
                EncounterTypeIcon.sprite = SpriteMap.GetSprite("icon_horde_flat");
                break;
        }

        float totalContribution = 0;
        int totalRevives = 0;

        var ranks = new List<int>();

        // Ids found in the current member list are ranked one by one; all other ids are summed
        // into totalContribution.
        foreach (var character in cachedData.MemberContributions.Keys)
        {
            if (Account.Alliance.Members.ContainsKey(character))
                ranks.Add(character);
            else
                totalContribution += cachedData.MemberContributions[character];
        }

        // MemberRevives may be null. Revives of non-members are summed here, while members'
        // revives are read per row further down.
        if (cachedData.MemberRevives != null)
        {
            foreach (var character in cachedData.MemberRevives.Keys)
            {
                if (Account.Alliance.Members.ContainsKey(character))
                    continue;
                else
                    totalRevives += cachedData.MemberRevives[character];
            }
        }

        // Sorts in descending order, so rank 1 has the largest contribution.
        ranks.Sort((x, y) => cachedData.MemberContributions[y].CompareTo(cachedData.MemberContributions[x]));

        // max is the largest of the pooled total and each member's contribution, so the longest
        // bar gets scale 1. Example: members with 50 and 20 and others with 30 and 10 give max 50
        // and scale 0.02, so the bars are 1.0, 0.4 and 0.8 for the pooled row.
        var max = totalContribution;

        foreach (var character in ranks)
        {
            if (cachedData.MemberContributions[character] > max)
                max = cachedData.MemberContributions[character];
        }

        // With no positive contribution no rows are listed, which also avoids dividing by zero.
        if (max > 0)
        {
            float scale = 1f / max;

            for (int i = 0; i < ranks.Count; ++i)
            {
                int revives = 0;

                if (cachedData.MemberRevives != null && cachedData.MemberRevives.ContainsKey(ranks[i]))
                    revives = cachedData.MemberRevives[ranks[i]];

                CreateContributionLog(i + 1, ranks[i], revives, cachedData.MemberContributions[ranks[i]] * scale);
            }
            
            // The pooled row takes the next rank and memberId 0. It appears only if non-members
            // contributed or revived.
            if (totalRevives > 0 || totalContribution > 0)
            {
                CreateContributionLog(ranks.Count + 1, 0, totalRevives, totalContribution * scale);
            }
        }
    }

    #endregion UNITY CLASS METHODS

    #region PRIVATE CLASS METHODS

    /// <summary>
    /// Returns the new row. contribution becomes the bar's x scale, from 0 to 1 after the scaling
    /// in Awake.
    /// </summary>
    Transform CreateContributionLog(int rank, int memberId, int revives, float contribution)
    {
        var parent = (GameObject)GameObject.Instantiate(LogTemplate);
        parent.SetActive(true);

        var parentTransform = parent.transform;
        var template = LogTemplate.transform;

        // The clone is placed beside the template and copies its local position and scale; the
        // template stays hidden.
        parentTransform.SetParent(template.parent);
        parentTransform.localPosition = template.localPosition;
        parentTransform.localScale = template.localScale;

        var texts = parent.GetComponentsInChildren<LocalizedText>();

        foreach (var text in texts)
        {
            // Children are matched by GameObject name, so renaming "Rank", "PlayerName",
            // "BattleFlag" or "Bar" in the template stops that part from being filled.
            switch (text.name)
            {
                case "Rank":
                    // The rank is written as the number followed by a period, for example "3.".
                    text.SetText("{0}.", StringContainers.Local, rank);
                    break;

                case "PlayerName":
                    // A memberId that is not in the member list gets a fixed localized string (id
                    // 31) instead of a name.
                    if(Account.Alliance.Members.ContainsKey(memberId))
                        text.SetText(Account.Alliance.Members[memberId].Name, Account.Alliance.Members[memberId].NameLanguageId);
                    else
                        text.SetText(31, StringContainers.Local);
                    break;
            }
        }

        var icons = parent.GetComponentsInChildren<RawImage>();

        foreach (var icon in icons)
        {
            switch (icon.name)
            {
                case "BattleFlag":
                    // Rows for non-members have the flag icon hidden.
                    if(Account.Alliance.Members.ContainsKey(memberId))
                        DisplayUtils.SetBattleFlagIcon(Account.Alliance.Members.ContainsKey(memberId)
                            ? Account.Alliance.Members[memberId].BattleFlag : 16, icon);
                    else
                        icon.gameObject.SetActive(false);
                    break;                
            }
        }

        var bars = parent.GetComponentsInChildren<Image>();

        foreach (var bar in bars)
        {
            switch (bar.name)
            {
                case "Bar":
                    // Only the x scale changes, so the bar's width is proportional to the
                    // contribution.
                    bar.rectTransform.localScale = new Vector3(contribution, 1, 1);
                    break;
            }
        }

        return parentTransform;
    }

    #endregion PRIVATE CLASS METHODS

    #region PUBLIC CLASS METHODS

    public void OnCloseTapped()
    {
        Close();
    }

    #endregion PUBLIC CLASS METHODS
}
