/*
 * Shows a blocking dialog whose only action quits the application. Init registers the instance in
 * ActiveInstance, and Show does nothing while that field is set.
 */
using UnityEngine;

public class ModalLockedAccount : iManager
{
    public static ModalLockedAccount ActiveInstance;
    private bool isReady = true;
    #region Public Methods

    public static void Show()
    {
        if (ActiveInstance != null)
            return;

        DisplayUI("ModalLockedAccount", -8.5f, true);
    }
    #endregion

    #region Protected Methods

    public override void Init()
    {
        base.Init();

        ActiveInstance = this;

        isReady = true;
    }

    #endregion

    #region Event Handlers

    public override void ButtonPressed(iButton button)
    {
        if (!isReady)
            return;

        switch (button._TYPE)
        {
            case "exit":
                Application.Quit();
                break;
        }
    }

    /// <summary>
    /// Context presses act as normal presses.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }

    #endregion
}
