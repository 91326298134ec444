/*
 * Shows a blocking wait overlay with an optional message, and keeps the overlay invisible until a
 * delay has passed. The static Show overloads store the message and delay in static fields before
 * Display creates the menu, because Awake reads those fields when the instance starts. If an
 * instance already exists, Show only changes its text. ActiveInstance links the static calls to
 * the live object for Hide and UpdateText.
 */
using UnityEngine;
using System.Collections;

/* About
 * This modal serves as a net catch while in threaded operations. Stopping users from interracting with the UI at sensitive times.
 */


public class ModalWaitScreen : UI_Menu
{
    public UnityEngine.UI.Image BG;
    public GameObject MessageContainer;
    public LocalizedText Message;

    public static ModalWaitScreen ActiveInstance;


    #region Display management functions

    public static string aMessage = string.Empty;
    public static float cachedDelay = 1.0f;

    public static void Show()
    {
        Show(string.Empty, false);
    }

    public static void Show(string msg)
    {
        Show(msg, false);
    }

    public static void Show(bool showImmediately)
    {
        Show(string.Empty, showImmediately);
    }

    public static void Show(string msg, bool showImmediately)
    {
        aMessage = msg;
        // Even with showImmediately the overlay still waits 0.01 s rather than zero. The delay
        // only affects an instance created after this call, because only Awake starts the
        // coroutine.
        cachedDelay = showImmediately ? 0.01f : 1.0f;

        if (ActiveInstance != null)
        {
            ActiveInstance.SetMessage(msg);
        }
        else
        {
            Display("ModalWaitScreen", false);
        }
    }

    public static void Hide()
    {
        if (ActiveInstance != null)
        {
            ActiveInstance.Close();
        }
    }
    #endregion 


    public static void UpdateText(string msg)
    {
        if(ActiveInstance == null)
        {
            return;
        }

        ActiveInstance.Message.SetText(msg);
    }

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        // A message of zero or one character hides the message container entirely.
        if (aMessage.Length <= 1)
        {
            MessageContainer.SetActive(false);
        }
        

        Message.SetText(aMessage);
        
        BG.enabled = false;
        Message.enabled = false; 

        StartCoroutine(ShowUIAfterDelay());
    }

    public void SetMessage(string msg)
    {
        if (Message != null)
        {
            Message.SetText(msg);
        }
    }

    #region Timing Coroutines

    IEnumerator ShowUIAfterDelay()
    {
        yield return new WaitForSeconds(cachedDelay);

        // With an empty message the background stays disabled, so the screen remains invisible
        // while it is still present.
        if (BG != null && Message.text.text.Length > 0)
        {
            BG.enabled = true;
            Message.enabled = true;
        }
    }
    #endregion
}
