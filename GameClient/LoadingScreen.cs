/*
 * Shows a loading screen that picks a background from a cached index, listens for chat and
 * asset-progress events, and opens the main menu once chat data has arrived or a wait runs out.
 * Init subscribes the handlers and starts the WaitForChatLogs coroutine. The chat handlers set
 * flags that the coroutine polls, and asset progress updates targetValue. OnEnterFrame eases the
 * progress bar toward targetValue every frame, and OnClose removes the three subscriptions that
 * Init added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.Social.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class LoadingScreen : iManager
{
    #region Variables
    public UILabel Tip;
    public UISlider ProgressBar;
    public Transform BackgroundContainer;
    private Transform LoadedBG;
    /// <summary>
    /// Set to true by the chat handlers and polled by WaitForChatLogs.
    /// </summary>
    private bool receivedChatInbox, receivedChatLog;

    public static LoadingScreen ActiveInstance;
    /// <summary>
    /// Progress for each bundle, keyed by asset; OnAssetProgressUpdated averages these values into
    /// targetValue.
    /// </summary>
    private Dictionary<GameAssetInfo, float> bundleProgression;
    /// <summary>
    /// The value the bar eases toward in OnEnterFrame; it can go above 1 at the end of loading.
    /// </summary>
    private float targetValue;
    #endregion

    #region API Methods
    public static void Show()
    {
        // Calling Show again while a loading screen is registered does nothing.
        if (ActiveInstance == null)
        {
            LoadingScreen.DisplayUI("LoadingScreen", -8.8f, true);
        }
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        if (BackgroundContainer != null)
        {
            // Destroys the old background first, so running Init again does not stack backgrounds.
            if (LoadedBG != null)
            {
                Destroy(LoadedBG.gameObject);
            }

            // The prefab path is "UI/LoadingScreens/LS" followed by the cached index, so index 3
            // loads "LS3".
            GameObject ls = Instantiate(Resources.Load("UI/LoadingScreens/LS" + StartupScreen.cachedBG.ToString()) as GameObject) as GameObject;
            LoadedBG = ls.transform;
            LoadedBG.parent = BackgroundContainer;
            LoadedBG.localPosition = Vector3.zero;
            LoadedBG.localScale = Vector3.one;
            LoadedBG.localRotation = Quaternion.identity;
        }

        GameOperations.OnChatLogReceived += OnChatLogReceived;
        GameOperations.OnChatInboxReceived += OnChatInboxReceived;
        AssetManager.AssetProgressUpdated += OnAssetProgressUpdated;

        Game.TransitionGameState(GameRunningState.Running);
        ManagerInit.ins.HasDisconnected = false;
        targetValue = 0;
        ProgressBar.sliderValue = 0;
        ApmetrixCustom.startTimer("Last_Login");
        // Falls back to a random tip when no tip was cached.
        Tip.text = StartupScreen.cachedTip == string.Empty ? DisplayUtils.GetRandomTip() : StartupScreen.cachedTip;
        OnReadyToLoadGame();
    }

    /// <summary>
    /// Checks the progress reports for the completed games content list. Then shows the main menu.
    /// </summary>
    /// <param name="results">The results for the download information.</param>
    private void OnGameUpdateCompleted(List<DownloadResults> results)
    {
        string resultsStr = string.Empty;
        bool show_secondary_error = false;
        // Any failed download shows an alert whose button opens the main menu directly, skipping
        // the wait for chat data.
        if (results.Count > 0)
        {
            resultsStr += "********************************************************************\nDownload Results\n\n";
            foreach (DownloadResults result in results)
            {
                resultsStr += "   Bundle[" + result.Bundle.Filename + "] Size:" + result.Bundle.Filesize + " Required?[" + result.Bundle.Required + "] Success?[" + result.Success + "]\n";
                if (!result.Success)
                {
                    show_secondary_error = true;
                }
            }
            resultsStr += "********************************************************************";
        }
        else
        {
            resultsStr += "********************************************************************\nDownload Results\n\nAll Bundles are up to date!\n********************************************************************";
        }

        DisplayUtils.Log(resultsStr);

        if (show_secondary_error)
        {
            iAlert.ShowAlert("Uh-Oh..", "Some assets failed to download from the server due to connectivity issues. They will be downloaded as needed during gameplay.", "Okay", MainMenu.Show);
        }
        else
        {
            OnReadyToLoadGame();
        }
    }

    private void OnReadyToLoadGame()
    {
        StartCoroutine(WaitForChatLogs());
    }

    public IEnumerator WaitForChatLogs()
    {
        // Requests the log only when it is missing or empty; otherwise receivedChatLog may stay
        // false until the timeout ends the wait.
        if (Account.ChatLog == null || Account.ChatLog.Count == 0)
        {
            GameOperations.RequestChatLog();
        }

        if (Account.ChatInbox == null || Account.ChatInbox.Count == 0)
        {
            GameOperations.RequestChatInbox();
        }

        // The bar starts climbing toward full while the chat replies are awaited.
        targetValue = 1;

        float timeout = 0;
        // Each pass adds 0.1 and waits 0.1 seconds, so the loop gives up after about 50 passes,
        // roughly five seconds, even if no reply arrives.
        while ((!receivedChatInbox || !receivedChatLog) && timeout < 5)
        {
            timeout += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        // Lerp only closes part of the gap each frame, so the bar would creep toward 1 without
        // reaching it. Raising the target by 0.03 per frame, for example to 1.3 after ten frames,
        // lets the bar reach 1 and end the loop.
        while (ProgressBar.sliderValue < 1)
        {
            targetValue += 0.03f;
            yield return null;
        }

        MainMenu.Show();
    }

    /// <summary>
    /// The handler for receiving chat logs
    /// </summary>
    /// <param name="messages">The messages.</param>
    private void OnChatLogReceived(List<ChatMessage> messages)
    {
        receivedChatLog = true;
    }

    /// <summary>
    /// The callback for receiving the chat inbox
    /// </summary>
    /// <param name="messages">The messages.</param>
    private void OnChatInboxReceived(List<GameMessage> messages)
    {
        receivedChatInbox = true;
    }

    /// <summary>
    /// Called when AssetManager reports a Download Progress
    /// Change. This can be for DownloadProgress or Extraction.
    /// </summary>
    /// <param name="info">The progress information for the bundle.</param>
    private void OnAssetProgressUpdated(AssetDownloadProgressInfo info)
    {
        if (bundleProgression == null) { return; }
        // Ignores bundles that are not being tracked; for two tracked bundles at 0.5 and 1.0 the
        // target becomes 0.75.
        if (bundleProgression.ContainsKey(info.Bundle))
        {
            bundleProgression[info.Bundle] = info.Progress;
            float target = 0;
            foreach (var key in bundleProgression.Values)
            {
                target += key;
            }
            targetValue = (target / bundleProgression.Count);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        // Removes the handlers so the static events stop calling a closed screen.
        GameOperations.OnChatLogReceived -= OnChatLogReceived;
        GameOperations.OnChatInboxReceived -= OnChatInboxReceived;
        AssetManager.AssetProgressUpdated -= OnAssetProgressUpdated;
    }

    public override void OnEnterFrame()
    {
        base.OnEnterFrame();
        // Moves the bar by a fraction of the remaining gap equal to the frame time, about 1/60 of
        // the gap per frame at 60 fps.
        ProgressBar.sliderValue = Mathf.Lerp(ProgressBar.sliderValue, targetValue, Time.deltaTime);
    }

    #endregion
}
