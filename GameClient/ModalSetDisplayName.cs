/*
 * A prompt for the player's display name. Show displays the UI and keeps a completion callback.
 * Names arrive from the submit button or from the input field's own submit, and both go through
 * OnNameSubmitted. OnNameSubmitted checks length and characters, then asks
 * Account.ChangeDisplayname to accept the name. Each rejection rewrites the rule list with the
 * broken rule recoloured. Success runs the callback and slides the dialog out.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class ModalSetDisplayName : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UIInput NameInput;
    public UILabel Message;

    /// <summary>
    /// Static because Show runs before the instance exists; the instance calls it later.
    /// </summary>
    private static Action CompletionHandler;
    private static ModalSetDisplayName ActiveInstance;
    private bool isReady;

    public static void Show(Action completionHandler)
    {
        if (ActiveInstance != null)
            return;

        iManager.DisplayUI("ModalSetDisplayName");
        // A null argument does not clear a handler that an earlier call stored.
        if (completionHandler != null)
            CompletionHandler = completionHandler;
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        // Set Text
        Message.text = "So what should I call you?\n   - May only contain letters (A-Z)\n   - 12 Character Limit\n   - 4 Character Minimum";

        // Fade in elements
        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content.transform.localPosition = Vector3.up * Screen.height * 2;
        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tp = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tp.to = Vector3.zero;
        tp.from = Vector3.up * Screen.height * 2;
        // isReady turns true as soon as the slide-in starts, and from then on submits are
        // accepted.
        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        isReady = false;
        TweenPosition tp = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tp.to = Vector3.up * Screen.height * -2;
        tp.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);
        iManager.RemoveUI(_mID);
    }

    public void OnSubmitInput(string text)
    {
        // Submits from the input field skip the empty-text check that ButtonPressed
        // applies.
        if (ActiveInstance == this && isReady)
            OnNameSubmitted(text);
    }

    private void OnNameSubmitted(string text)
    {
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        // The checks run in order and stop at the first failure. "Al" fails the 4-character
        // minimum; "Al1ce" passes the length checks but fails the letters-only pattern; "Alice"
        // reaches ChangeDisplayname.
        if (text.Length < 4)
        {
            // The bracketed hex codes recolour the rule that failed and switch the colour back
            // afterwards.
            this.Message.text = "So what should I call you?\n   - May only contain letters (A-Z)\n   - 12 Character Limit\n[ff6666]   * 4 Character Minimum";
            return;
        }

        if (text.Length > 12)
        {
            this.Message.text = "So what should I call you?\n   - May only contain letters (A-Z)\n[ff6666]   * 12 Character Limit[ffffff]\n   - 4 Character Minimum";
            return;
        }

        if (!Regex.IsMatch(text, "^[a-zA-Z]+$"))
        {
            this.Message.text = "So what should I call you?\n[ff6666]   * May only contain letters (A-Z)[ffffff]\n   - 12 Character Limit\n   - 4 Character Minimum";
            return;
        }

        // A false result is treated as a profanity rejection, and the reply echoes the typed name.
        if (!Account.ChangeDisplayname(text))
        {
            this.Message.text = text + "... Really? Come on, let's keep it clean...\n[ff6666]   * Names may not contain profanity.";
            return;
        }

        // The callback runs before the slide-out begins, while the dialog is still on screen.
        if (CompletionHandler != null)
            CompletionHandler();

        StartCoroutine(CloseSequence());
    }

    public override void ButtonPressed(iButton button)
    {
        if (ActiveInstance != this)
            return;

        if (!isReady)
            return;

        // An empty field is ignored without any message or sound; shorter non-empty names reach
        // the 4-character check.
        if (NameInput.text.Length == 0)
            return;

        OnNameSubmitted(NameInput.text);
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }


}
