using TorlaNex.Social.Models;
using UnityEngine;

/// <summary>
/// The home screen and hub: every other screen returns here. Its buttons and its island carousel
/// open the game's main screens; its news alert counts the system messages newer than the last
/// one the news screen marked as read (profile item "lNewsId").
/// </summary>
public class MainMenu : iManager
{
    #region Variables
    public static MainMenu ActiveInstance;

    public GameObject NewsAlert;
    public UILabel NewsAlertCount;
    #endregion

    #region API Methods
    public static void Show()
    {
        if (ActiveInstance == null)
        {
            DisplayUI("MainMenu");
        }
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        // Set Last Menu Viewed
        PlayerPrefs.SetString("LastMenu", "MainMenu");

        // Both tabs read ActiveInstance, so they are created after it is set (the quick tab then
        // offers Quit instead of Home).
        iQuickTab.Create();
        iChatTab.Create();

        Account.SystemMailboxUpdated += OnSystemMailboxUpdated;
        OnSystemMailboxUpdated();

        // Sent at most once per server day; the reply opens the daily reward.
        GameOperations.RequestDailyReward();

        TutorialManager.Instance.FirstLaunch();
    }

    public override void OnClose()
    {
        base.OnClose();
        Account.SystemMailboxUpdated -= OnSystemMailboxUpdated;
    }

    /// <summary>
    /// Shows how many system messages are newer than the last id the news screen saved.
    /// </summary>
    public void OnSystemMailboxUpdated()
    {
        int lastReadId = 0;
        if (Account.HasProfileItem("lNewsId"))
        {
            int.TryParse(Account.GetProfileItem("lNewsId"), out lastReadId);
        }

        int unread = 0;
        foreach (GameMessage message in Account.SystemMailbox.Values)
        {
            int id;
            if (int.TryParse(message.MessageId, out id) && id > lastReadId)
            {
                unread++;
            }
        }

        if (NewsAlert != null)
        {
            NewsAlert.SetActive(unread > 0);
        }

        if (NewsAlertCount != null)
        {
            NewsAlertCount.text = unread.ToString();
        }
    }

    /// <summary>
    /// A tap on the island carousel opens the screen of the island nearest the camera, the one
    /// the carousel has turned to the front. Each island is named after the button it stands for.
    /// </summary>
    public void OnObjectTapped()
    {
        MainMenu_IslandController front = null;
        float nearest = float.MaxValue;

        foreach (MainMenu_IslandController island in GetComponentsInChildren<MainMenu_IslandController>())
        {
            if (island.Target == null) continue;

            float distance = Vector3.Distance(island.CachedTransform.position, island.Target.position);
            if (distance < nearest)
            {
                nearest = distance;
                front = island;
            }
        }

        if (front != null)
        {
            OpenScreen(front.gameObject.name);
        }
    }
    #endregion

    #region Navigation
    /// <summary>
    /// Opens the screen named by a button type or an island name; returns false for any other name.
    /// </summary>
    private bool OpenScreen(string type)
    {
        switch (type)
        {
            case "battle":
                // Opens the battle screen last used: "mm_lbm" is written by each of them.
                switch (PlayerPrefs.GetInt("mm_lbm", 0))
                {
                    case 1:
                        MultiplayerMenu.Show();
                        break;
                    case 2:
                        WorldEventMenu.Show();
                        break;
                    case 3:
                        DraftBattleMenu.Show();
                        break;
                    default:
                        BattleMapMenu.Show();
                        break;
                }
                break;
            case "battleMap":
                BattleMapMenu.Show();
                break;
            case "multiplayer":
                MultiplayerMenu.Show();
                break;
            case "barracks":
                BarracksMenu.MenuToReturnTo = "MainMenu";
                BarracksMenu.Show();
                break;
            case "workshop":
                WorkshopMenu.MenuToReturnTo = "MainMenu";
                WorkshopMenu.Show();
                break;
            case "shop":
                ShopMenu.MenuToReturnTo = "MainMenu";
                ShopMenu.Show();
                break;
            case "alliance":
                AllianceMenu.Show();
                break;
            case "social":
                SocialMenu.Show();
                break;
            case "settings":
                SettingsMenu.MenuToReturnTo = "MainMenu";
                SettingsMenu.Show();
                break;
            case "news":
                NewsMenu.Show();
                break;
            case "dailyQuest":
                DailyQuestMenu.Show();
                break;
            case "achievements":
                AchievementsMenu.Show();
                break;
            case "castle":
                ModalCastleInfo.Show();
                break;
            case "upgradeCastle":
                ModalUpgradeCastle.Show();
                break;
            default:
                return false;
        }

        return true;
    }

    public override void ButtonPressed(iButton button)
    {
        if (OpenScreen(button._TYPE))
        {
            SoundManager.ExecuteSoundEvent("OnMenuToggled");
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
    #endregion
}
