using UnityEngine;
using System.Collections;

public class iWait : iManager
{
    public UISlicedSprite BG;
    public UILabel Message;

    public static iWait ActiveModal;

    public static string aMessage = string.Empty;
    /// <summary>
    /// The delay stops brief waits from flashing the overlay; showImmediately shortens it to 0.01
    /// seconds.
    /// </summary>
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

    // Shows the wait spinner
    public static void Show(string msg, bool showImmediately)
    {
        aMessage = msg;
        cachedDelay = showImmediately ? 0.01f : 1.0f;

        // A second Show reuses the open overlay and only changes its text; the new delay is used
        // only by the next overlay that gets created.
        if (ActiveModal != null)
        {
            // Wait screen already exists
            ActiveModal.SetMessage(msg);

        }
        else
        {
            // Create a new wait screen
            DisplayUI("iWait", -9.7f, false);
        }
    }

    // Hides the wait spinner
    public static void Hide()
    {
        if (ActiveModal != null)
        {
            RemoveUI(ActiveModal._mID);
        }
    }

    // Updates the text in the wait spinner
    public static void UpdateText(string msg)
    {
        // Null check
        if (ActiveModal == null)
            return;

        ActiveModal.Message.text = msg;
    }

    public override void Init()
    {
        base.Init();

        ActiveModal = this;
        Message.text = aMessage;
        BG.enabled = false;
        Message.enabled = false;

        StartCoroutine(ShowUIAfterDelay());
    }

    public void SetMessage(string msg)
    {
        if (Message != null)
            Message.text = msg;
    }

    /// <summary>
    /// After the delay, an empty message keeps the overlay hidden, though it remains open and is
    /// still removed by Hide.
    /// </summary>
    private IEnumerator ShowUIAfterDelay()
    {
        yield return new WaitForSeconds(cachedDelay);

        // Only show the wait dialogue if there is data to display
        if (BG != null && Message.text.Length > 0)
        {
            BG.enabled = true;
            Message.enabled = true;
        }
    }
}
