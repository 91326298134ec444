/*
 * Single-instance screen whose only action quits the application. Show displays it only while no
 * ActiveInstance is set, Awake registers the new menu as ActiveInstance, and Hide closes that
 * instance.
 */
using UnityEngine;

public class UnableToConnectMenu : UI_Menu 
{
    public static UnableToConnectMenu ActiveInstance;

    private bool isReady = true;

    public static void Show()
    {
        if (ActiveInstance != null)
        {
            return;
        }

        UI_Menu.Display("UnableToConnectMenu", true);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
        {
            return;
        }

        ActiveInstance.Close();
    }

    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;

        this.isReady = true;
    }

    public void OnExitTapped()
    {
        if (!this.isReady)
        {
            return;
        }

        Application.Quit();
    }
}
