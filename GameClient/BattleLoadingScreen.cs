/*
 * Shows a loading screen with a tip, a status line, an eased progress bar and a background chosen
 * by screen id. Static Show stores the texts and id in static fields and asks the menu system to
 * display the prefab. Awake reads those fields, so they must be set before the instance is
 * created. UpdateProgress sets a target that Update eases toward each frame. Hide either closes at
 * once or runs a coroutine that fills the bar, fades the background and then closes.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class BattleLoadingScreen : UI_Menu
{
    #region Public Members
    public LocalizedText GameTip;
    public LocalizedText WaitingOnOpponent;
    public Slider ProgressBar;
    public Transform BackgroundContainer;

    /// <summary>
    /// Set in Awake and checked by every static entry point, so calls made while no screen exists
    /// are ignored.
    /// </summary>
    public static BattleLoadingScreen ActiveInstance;
    #endregion

    #region Private Members
    private bool isOpen = false;
    private bool isClosing = false;

    private float targetValue = 0f;

    private RectTransform ActiveBackground;
    #endregion

    #region Creation Methods
    private static string msgOverride = string.Empty;
    private static string msg2Override = string.Empty;
    private static string screenIdOverride = string.Empty;

    public static void Show(string msg = " ", string msg2 = " ", string screenId = "0")
    {
        // While a screen is up, a second Show returns before touching the overrides, so its texts
        // and id are dropped.
        if (ActiveInstance != null) { return; }

        msgOverride = msg;
        msg2Override = msg2;
        screenIdOverride = screenId;

        UI_Menu.Display("BattleLoadingScreen");
    }

    public static void Hide(bool immediately = false)
    {
        if (ActiveInstance == null) { return; }

        if (immediately)
        {
            ActiveInstance.Close();
            return;
        }

        ActiveInstance.BeginCloseSequence();
    }
    #endregion

    #region Public Methods
    public static void ShowWaitingOnOpponentText(string msg)
    {
        if (ActiveInstance != null)
        {
            ActiveInstance.WaitingOnOpponent.SetText(msg);
        }
    }

    public static void UpdateProgress(float val)
    {
        if (ActiveInstance != null)
        {
            ActiveInstance.AnimateProgress(val);
        }
    }
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();

        ActiveInstance = this;

        ProgressBar.value = targetValue;

        UpdateTip();

        WaitingOnOpponent.SetText(msg2Override);

        if (BackgroundContainer != null)
        {
            if (ActiveBackground != null)
            {
                GameObject.Destroy(ActiveBackground.gameObject);
            }

            if (screenIdOverride.Length > 0)
            {
                LoadBackground(screenIdOverride);
            }
        }

        isOpen = true;
    }

    protected override void Update()
    {
        base.Update();

        // Uses deltaTime as the lerp fraction, so each frame closes that share of the remaining
        // gap. At 60 fps that is about 1.7% per frame, which starts fast and slows near the
        // target.
        ProgressBar.value = Mathf.Lerp(ProgressBar.value, targetValue, Time.deltaTime);
    }
    #endregion

    #region Private Methods
    private void LoadBackground(string name)
    {
        GameObject SourceObject = Resources.Load("UI/LoadingScreens/BLS" + name) as GameObject;
        // An id with no matching prefab falls back to screen 0.
        if (SourceObject == null)
        {
            SourceObject = Resources.Load("UI/LoadingScreens/BLS0") as GameObject;
        }

        GameObject obj = Instantiate(SourceObject) as GameObject;
        ActiveBackground = obj.GetComponent<RectTransform>();

        ActiveBackground.SetParent(BackgroundContainer);
        // Zero position and size delta make the instance fill the area its anchors define inside
        // the container.
        ActiveBackground.localScale = Vector3.one;
        ActiveBackground.anchoredPosition = Vector2.zero;
        ActiveBackground.sizeDelta = Vector2.zero;
    }

    private void UpdateTip()
    {
        // The default " " has length 1, so any override of one character or less shows a random
        // tip instead.
        GameTip.SetText(msgOverride.Length <= 1 ? DisplayUtils.GetRandomTip() : msgOverride);
    }

    private void AnimateProgress(float val)
    {
        targetValue = val;
    }
    #endregion

    #region Coroutines
    private void BeginCloseSequence()
    {
        // Repeated Hide calls while closing are ignored, so only one close coroutine runs.
        if (isClosing) { return; }

        // Targets 1.1 rather than 1 because the eased value only approaches its target.
        // Overshooting lets the bar reach 1 and ends the wait in CloseSequence.
        UpdateProgress(1.1f);
        isClosing = true;
        StartCoroutine(CloseSequence());
    }

    private IEnumerator CloseSequence()
    {	
        // Waits until Awake has finished setting up the screen.
        while (!isOpen)
        {
            yield return null;
        }

        while(ProgressBar.value < 1f)
        {
            yield return null;
        }

        if (ActiveBackground != null)
        {
            // Fades with ignoreTimeScale set and waits in real seconds, so a zero time scale
            // doesn't stall the close.
            ActiveBackground.GetComponent<RawImage>().CrossFadeAlpha(0, 0.5f, true);
            yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.5f));
        }

        Close();
    }
    #endregion
}
