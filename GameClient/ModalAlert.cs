using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Alert with one or more labelled buttons. The static fields carry content from ShowAlert into the
/// new instance's Awake. The chosen key's handler runs when the instance is destroyed.
/// </summary>
public class ModalAlert : UI_Menu
{
    #region Attributes
    public GameObject Modal;
    public GameObject Content;

    public GameObject ButtonGrid;
    public GameObject ButtonTemplate;

    public LocalizedText Title;
    public LocalizedText Body;

    public LocalizedText HelperText;

    public static ModalAlert ActiveInstance = null;

    private bool isReady = false;
    private string keyToInvoke = string.Empty;
    #endregion

    #region Static Functions
    private static string aTitle = string.Empty;
    private static string aBody = string.Empty;
    /// <summary>
    /// Keyed by button label, so labels must be unique. The list overload throws ArgumentException
    /// on a duplicate label.
    /// </summary>
    private static Dictionary<string, Action> aButtons = new Dictionary<string, Action>();

    public static void ShowAlert(string title, string message, Action onCloseHandler = null)
    {
        ShowAlert(title, message,
            new Dictionary<string, Action>()
			{
				{Localization.GetString(Localization.CommonStrings.Tap_To_Continue), onCloseHandler},
			});
    }

    public static void ShowAlert(string title, string message, string button, Action onPressHandler = null)
    {
        ShowAlert(title, message,
            new Dictionary<string, Action>()
			{
				{button, onPressHandler},
			});
    }

    public static void ShowAlert(string title, string message, List<string> buttons, Action onCloseHandler = null)
    {
        Dictionary<string, Action> buttonsDict = new Dictionary<string, Action>();
        // Every button shares the same handler.
        foreach (var key in buttons)
            buttonsDict.Add(key, onCloseHandler);

        ShowAlert(title, message, buttonsDict);
    }

    /// <summary>
    /// While an alert is visible the call is dropped, not queued.
    /// </summary>
    public static void ShowAlert(string title, string message, Dictionary<string, Action> buttonsAndHandlers)
    {
        // Make sure we don't already have an instance visible
        if (ActiveInstance != null)
            return;

        aButtons.Clear();
        aTitle = title;
        aBody = message;
        // Copied, so later changes the caller makes to its dictionary do not affect this alert.
        aButtons = new Dictionary<string, Action>(buttonsAndHandlers);

        UI_Menu.Display("ModalAlert");
    }

    public static void Hide()
    {
        // Make sure we have an instance visible
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();
    }
    #endregion

    #region Initialization
    protected override void Awake()
    {
        base.Awake();

        // Store singleton instance for external reference
        ActiveInstance = this;

        // Populate our labels
        Title.SetText(aTitle);
        Body.SetText(aBody);

        // Hide our button templates
        ButtonGrid.SetActive((aButtons.Count > 1));
        ButtonTemplate.SetActive(false);

        // Populate our button grid if we have more than one
        if (aButtons.Count > 1)
        {
            HelperText.SetText(" ");
            foreach (var key in aButtons.Keys)
                AddButton(key);
        }
        // Set our helper text to the button key if we have only one
        else if (aButtons.Count == 1)
        {
            // The single key is preselected, so closing through OnDismiss or Hide still runs its
            // handler.
            keyToInvoke = aButtons.Keys.ToList()[0];
            HelperText.SetText(keyToInvoke);
        }

        // Hide our background and kick-off-screen
        DisplayUtils.SetUIObjectOpacity(Modal, 0.0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        // Begin the opening sequence
        StartCoroutine(OpenSequence());
    }

    protected override void OnDestroy()
    {
        // Invoke any routine along the way
        base.OnDestroy();
        if (ActiveInstance == this)
            ActiveInstance = null;
        // Runs once at teardown, whichever way the modal closed. It runs after base.OnDestroy and
        // only if a handler was given.
        if (aButtons != null && aButtons.ContainsKey(keyToInvoke) && aButtons[keyToInvoke] != null)
            aButtons[keyToInvoke]();
    }
    #endregion

    #region Behaviour Loop
    protected override void Update()
    {
        base.Update();

        // Listen for the RETURN key to pick the first button
        if (ActiveInstance == this && Input.GetKeyDown(KeyCode.Return))
            keyToInvoke = aButtons.Keys.ToList()[0];
    }
    #endregion

    #region Node Functions
    private void AddButton(string key)
    {
        var node = Instantiate(ButtonTemplate);
        node.SetActive(true);
        Transform trans = node.transform;
        Transform template = ButtonTemplate.transform;
        trans.SetParent(template.parent);
        trans.localPosition = template.localPosition;
        trans.localScale = template.localScale;

        var textComponent = node.GetComponentInChildren<LocalizedText>();
        textComponent.SetText(key);

        // The label is stored as the node's SID, and OnButtonPressed reads it back to pick the
        // handler.
        node.SetSid(key);
    }
    #endregion

    #region Coroutine Sequences
    /// <summary>
    /// Tweens and waits use real time, so they still run when Time.timeScale is 0.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        isReady = false;
        LeanTween.alpha(Modal, 0.75f, 0.25f).setUseEstimatedTime(true);
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.2f));
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setUseEstimatedTime(true);
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.3f));
        isReady = true;
    }
    private IEnumerator CloseSequence()
    {
        isReady = false;
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setUseEstimatedTime(true);
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.2f));
        LeanTween.alpha(Modal, 0.0f, 0.25f).setUseEstimatedTime(true);
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.3f));
        Close();
    }
    #endregion

    #region Button Functions
    /// <summary>
    /// Single-button alerts only. With several buttons one must be pressed, so a general tap does
    /// nothing.
    /// </summary>
    public void OnDismiss()
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        // Only act when we only have one button
        if (aButtons.Count > 1)
            return;

        // Perform our feedback operations
        SoundManager.ExecuteSoundEvent("MenuClick");

        // Close our modal
        Close();
    }

    /// <summary>
    /// Closes at once without CloseSequence. The handler for the stored key runs in OnDestroy.
    /// </summary>
    public void OnButtonPressed(GameObject obj)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        // Store SID for invoking
        keyToInvoke = obj.GetSid();

        // Perform our feedback operations
        SoundManager.ExecuteSoundEvent("MenuClick");

        // Close our modal
        Close();
    }
    #endregion
}
