/*
 * Displays a menu, passing true to Display unlike the other modals here, and its only action opens
 * a fixed external URL through Application.OpenURL. Show is ignored while an instance is
 * registered.
 */
using UnityEngine;


public class OutdatedAppMenu : UI_Menu
{
    public static OutdatedAppMenu ActiveInstance;


    #region Display management functions

    public static void Show()
    {
        if (ActiveInstance != null)
        {
            return;
        }

        Display("OutdatedAppMenu", true);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
        {
            return;
        }

        ActiveInstance.Close();
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;
    }

    public void OnDownloadTapped()
    {
        Application.OpenURL("http://www.gamestudio.example/game/redirect/googleplay.php");
    }
}
