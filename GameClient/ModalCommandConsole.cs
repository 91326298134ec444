/*
 * Shows a debug console that mirrors LogManager.ConsoleLogs in a scrolling text box and sends
 * typed commands to Console.SubmitCommand. The static ToggleConsole, ShowConsole and HideConsole
 * methods open or close it through ActiveInstance, which Awake sets. A log update only raises the
 * needsRebuild flag. Update turns that flag into a single running rebuild coroutine, which sets
 * the text, waits a frame and scrolls to the bottom. Submitted commands go into a static history
 * that the arrow keys walk through by currentCommand.
 */
#region USING STATEMENTS

using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client.Data;

#endregion USING STATEMENTS

/// <summary>
/// Modal command console.
/// </summary>
public class iConsole : UI_Menu 
{
    #region PUBLIC VARIABLE DECLARATIONS

    #region INSPECTOR VARS
    
    public LocalizedText BodyText;
    public ScrollRect ScrollView;
    public InputField CommandLineText;

    /// <summary>
    /// Set in Awake. The static show and hide methods test it to tell whether a console is open.
    /// </summary>
    public static iConsole ActiveInstance;

    #endregion INSPECTOR VARS

    #region EVENTS

    #endregion EVENTS

    #endregion PUBLIC VARIABLE DECLARATIONS

    #region PRIVATE VARIBALE DECLARATIONS

    /// <summary>
    /// needsRebuild marks the text as stale. isRebuilding stops a second rebuild coroutine from
    /// starting while one is waiting its frame.
    /// </summary>
    private bool needsRebuild = false;
    private bool isRebuilding = false;

    /// <summary>
    /// The history is static, so it outlives each console instance and is shared between them.
    /// currentCommand is the index the arrow keys move from, and each submit adds one to it.
    /// </summary>
    public static int currentCommand = 0;
    public static List<string> pastCommands = new List<string>();

    #endregion PRIVATE VARIABLE DECLARATIONS

    #region PUBLIC STATIC METHODS

    public static void ToggleConsole()
    {
        if (ActiveInstance == null)
            ShowConsole();
        else
            HideConsole();
    }

    public static void ShowConsole()
    {
        if (ActiveInstance != null)
            return;

        // No console is displayed while the selected server option is LocalDev.
        if (ManagerInit.SelectedServerOption == ServerTypes.LocalDev)
            return;

        Display("iConsole");
    }

    public static void HideConsole()
    {
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();        
    }

    #endregion PUBLIC STATIC METHODS

    #region UNITY CLASS METHODS

    protected override void Awake()
    {
        base.Awake();

        isDebugMenu = true;

        ActiveInstance = this;    

        // Unsubscribed in OnDestroy, so the log manager keeps no handler for a destroyed console.
        LogManager.OnLogUpdated += RebuildLog;
    }
    
	protected override void Start()
    {
        base.Start();

        // Fills the text once at start instead of waiting for the first log update.
        RebuildLog();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        LogManager.OnLogUpdated -= RebuildLog;
    }

    #endregion UNITY CLASS METHODS

    #region PRIVATE CLASS EVENT HANDLER

    void OnLogUpdated(string log)
    {
        RebuildLog();
    }

    private void RebuildLog()
    {
        // Only flags the rebuild, so several log updates in one frame lead to one text rebuild in
        // Update.
        needsRebuild = true;
    }

    #endregion PRIVATE CLASS METHODS

    #region PUBLIC CLASS METHODS

    /// <summary>
    /// Handles subimtting a commmand to the console.
    /// </summary>
    public void OnSubmit(string text)
    {
        Console.SubmitCommand(text);

        pastCommands.Add(text);
        currentCommand++;

        CommandLineText.text = string.Empty;
    }

    protected override void Update()
    {
        base.Update();

        // If a log update arrives while a rebuild is waiting its frame, needsRebuild is set again
        // and a new rebuild starts once isRebuilding clears.
        if (needsRebuild == true && isRebuilding == false)
        {
            StartCoroutine(RebuildLog_Routine());
        }

        // Example with history "a","b" and currentCommand 2: Up shows "b" (index 1), Up again
        // shows "a" (index 0), and Up at index 0 does nothing.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (currentCommand > 0)
            {
                     
                CommandLineText.text = pastCommands[--currentCommand];
            }
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Continuing at index 1 with two entries: Down finds that 1 is not below 1, so it
            // clears the field and leaves the index at 1.
            if (currentCommand < pastCommands.Count - 1)
            {
                CommandLineText.text = pastCommands[++currentCommand];
            }
            else
            { 
                CommandLineText.text = string.Empty;
            }
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Return on an empty field only gives the input field focus.
            if (CommandLineText.text.Length > 0)
                OnSubmit(CommandLineText.text);
            else
                CommandLineText.ActivateInputField();
        }
    }

    IEnumerator RebuildLog_Routine()
    {
        // Cleared before the yield, so any update that arrives during the wait schedules another
        // rebuild.
        needsRebuild = false;
        isRebuilding = true;

        if (BodyText != null)
        {
            BodyText.SetText(LogManager.ConsoleLogs.ToString(), StringContainers.Global);
        }

        yield return null; // Need to wait a frame until the text box has re-scaled to its new size, before we scroll it.

        if (ScrollView != null)
        {
            // Zero is the bottom of a vertical ScrollRect's normalized range.
            ScrollView.verticalNormalizedPosition = 0f; // The log added something, so scroll to the bottom....
        }

        isRebuilding = false;
    }

    public void OnListCommandsTapped()
    {
        SoundManager.ExecuteSoundEvent("ConsoleMenuClick");
        Console.SubmitCommand("ListCommands");
    }

    public void OnSubmitCommandTapped()
    {
        SoundManager.ExecuteSoundEvent("ConsoleMenuClick");

        if (CommandLineText.text.Length > 0)
            OnSubmit(CommandLineText.text);
        else
            CommandLineText.ActivateInputField();
    }
    
    public void OnCloseTapped()
    {
        Close();
    }

    #endregion PUBLIC CLASS METHODS
}
