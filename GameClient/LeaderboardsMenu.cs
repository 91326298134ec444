/*
 * Shows arena rankings in one grid. Each tab records selectedType, clears the rows and sends a
 * request; replies come through GameOperations events subscribed in Init and removed in OnClose,
 * and each handler drops replies for a tab no longer shown. Rows are clones of four hidden
 * templates, tracked in rows so the next tab can destroy them. The tournament tab builds its rows
 * locally from ArenaTournament and then asks the server for the account's standing, which only
 * changes the title.
 */
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Arena leaderboards: the player, friend and alliance rankings, each asked from the server when
/// its tab opens and listed as rows when the reply arrives; and the arena tournament's ranks.
/// </summary>
public class LeaderboardsMenu : iManager
{
    #region Variables
    /// <summary>
    /// Guards Show against opening a second copy; cleared in OnClose only if it is still this
    /// instance.
    /// </summary>
    private static LeaderboardsMenu ActiveInstance;

    public nui_AutoSizedGridOrdered Grid;
    public GameObject PlayerTemplate;
    public GameObject AllianceTemplate;
    public GameObject TrophyRewardTemplate;
    public GameObject SeasonRewardTemplate;
    public UILabel Title;

    /// <summary>
    /// Also the filter for incoming replies: only a reply whose type matches is drawn.
    /// </summary>
    private LeaderboardTypes selectedType = LeaderboardTypes.Account_Now;
    /// <summary>
    /// Owns every cloned row so ClearRows can destroy them all before a new tab is drawn.
    /// </summary>
    private List<Transform> rows = new List<Transform>();
    #endregion

    #region API Methods
    public static void Show()
    {
        if (ActiveInstance == null)
        {
            DisplayUI("LeaderboardsMenu", -3.4f, false);
        }
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        // Templates stay hidden so only their clones show; AddRow activates each clone.
        PlayerTemplate.SetActive(false);
        AllianceTemplate.SetActive(false);
        TrophyRewardTemplate.SetActive(false);
        SeasonRewardTemplate.SetActive(false);

        // Subscribed before the first request so its reply can't be missed.
        GameOperations.OnLeaderboardDataReceived += OnLeaderboardDataReceived;
        GameOperations.OnTournamentInfoReceived += OnTournamentInfoReceived;

        ShowLeaderboard(LeaderboardTypes.Account_Now);
    }

    public override void OnClose()
    {
        base.OnClose();
        // Removing the handlers stops replies from reaching this menu once it is closed.
        GameOperations.OnLeaderboardDataReceived -= OnLeaderboardDataReceived;
        GameOperations.OnTournamentInfoReceived -= OnTournamentInfoReceived;
        if (ActiveInstance == this) ActiveInstance = null;
    }
    #endregion

    #region Private Methods
    private void ShowLeaderboard(LeaderboardTypes type)
    {
        selectedType = type;

        switch (type)
        {
            case LeaderboardTypes.Account_Friends:
                Title.text = "Friends";
                break;
            case LeaderboardTypes.Alliance_Now:
                Title.text = "Alliances";
                break;
            default:
                Title.text = "Players";
                break;
        }

        // Old rows go at once so the previous tab doesn't show while the reply is awaited.
        ClearRows();
        GameOperations.RequestLeaderboardData(type);
    }

    /// <summary>
    /// The arena tournament: each trophy rank with its range and reward (the account's own rank
    /// marked, a reached one claimable), then each season rank's reward, from ArenaTournament.
    /// </summary>
    private void ShowTournament()
    {
        // No board's reply is for this tab.
        selectedType = default(LeaderboardTypes);
        Title.text = "Tournament";

        ClearRows();
        // Trophy ranks are listed from 1 upward, then season ranks from the highest down; with a
        // top season rank of 3, the season rows read 3, 2, 1.
        for (int rank = 1; rank <= ArenaTournament.MaxTrophyRank; rank++)
        {
            AddRow(TrophyRewardTemplate).GetComponent<LeaderboardsMenu_TrophyReward>().Set(rank);
        }
        for (int rank = ArenaTournament.MaxSeasonRank; rank >= 1; rank--)
        {
            AddRow(SeasonRewardTemplate).GetComponent<LeaderboardsMenu_SeasonReward>().Set(rank);
        }

        // The grid receives the list only after every row exists, then lays it out once.
        Grid.objects = rows.ToArray();
        Grid.repositionNow = true;
        // Asked after the rows are built; its reply changes only the title.
        GameOperations.RequestTournamentInfo();
    }

    /// <summary>
    /// The tournament's info for the account: its trophy rank's name (as its row names it) and the season rank its
    /// percentile reaches. Ignored once another tab shows.
    /// </summary>
    private void OnTournamentInfoReceived(LeaderboardAccountDataModel info)
    {
        if (selectedType != default(LeaderboardTypes)) return;

        // Trophies map to a trophy rank, then to that rank's name id, then to text; the percentile
        // maps to a season rank, giving e.g. "Tournament: <name>, season rank 2".
        Title.text = string.Format("Tournament: {0}, season rank {1}", Localization.GetString(LeaderboardsMenu_TrophyReward.GetRankName(ArenaTournament.GetTrophyRank(info.Trophies))), ArenaTournament.GetSeasonRank(info.PercentileRank));
    }

    private void ClearRows()
    {
        foreach (Transform t in rows)
        {
            if (t != null)
                Destroy(t.gameObject);
        }

        // Emptied after destroying so the list holds no stale transforms.
        rows.Clear();
    }

    private Transform AddRow(GameObject template)
    {
        GameObject go = Instantiate(template) as GameObject;
        go.SetActive(true);
        Transform t = go.transform;
        // Same parent as the template so the clone sits under the grid.
        t.parent = template.transform.parent;
        t.localPosition = template.transform.localPosition;
        t.localScale = template.transform.localScale;
        rows.Add(t);
        return t;
    }

    /// <summary>
    /// Replies for another tab than the one showing are ignored.
    /// </summary>
    private void OnLeaderboardDataReceived(LeaderboardDataModel data)
    {
        if (data.LeaderboardType != selectedType) return;

        // Clears again so a repeated reply for the same tab replaces its rows rather than adding
        // to them.
        ClearRows();

        // Player rows come first, then alliance rows; each list is skipped when null.
        if (data.LeaderboardAccounts != null)
        {
            foreach (LeaderboardAccountDataModel player in data.LeaderboardAccounts)
            {
                iLeaderboardPlayer row = AddRow(PlayerTemplate).GetComponent<iLeaderboardPlayer>();
                // A clone without the component still stays in rows and is laid out, just left
                // unfilled.
                if (row != null)
                {
                    row.Set(player);
                    row._Owner = this;
                }
            }
        }

        if (data.LeaderboardAlliances != null)
        {
            foreach (AllianceListData alliance in data.LeaderboardAlliances)
            {
                iAllianceLeaderboardItem row = AddRow(AllianceTemplate).GetComponent<iAllianceLeaderboardItem>();
                if (row != null)
                {
                    row.Set(alliance);
                    row._Owner = this;
                }
            }
        }

        Grid.objects = rows.ToArray();
        Grid.repositionNow = true;
    }
    #endregion

    #region Button Handlers
    public override void ButtonPressed(iButton button)
    {
        switch (button._TYPE)
        {
            case "showPlayers":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowLeaderboard(LeaderboardTypes.Account_Now);
                break;
            case "showFriends":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowLeaderboard(LeaderboardTypes.Account_Friends);
                break;
            case "showAlliances":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowLeaderboard(LeaderboardTypes.Alliance_Now);
                break;
            case "showTournament":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowTournament();
                break;
            case "closeButton":
                SoundManager.ExecuteSoundEvent("MenuClick");
                // Closes this menu by its id.
                RemoveUI(_mID);
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
    #endregion
}
