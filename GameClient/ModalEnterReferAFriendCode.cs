/*
 * Runs the refer-a-friend code dialog. The player types a friend code, which is checked locally by
 * FriendCodes.Decode and submitted through GameOperations. When the server's reply reaches
 * CodeResponseReceived, the player either confirms or retries. The Main panel holds the input and
 * buttons, and the Response panel shows the matched friend's account name. OpenSequence and
 * CloseSequence animate the dialog in and out, isReady blocks taps until the opening animation
 * ends, and CloseSequence runs the stored completion handler on both cancel and confirm.
 */
#region USING STATEMENTS

using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

#endregion USING STATEMENTS

public class ModalEnterReferAFriendCode : UI_Menu
{
    #region PUBLIC VARIABLE DECLARATIONS

    #region INSPECTOR VARS

    public GameObject Background;
    public GameObject Content;

    public GameObject Main;
    public GameObject Response;

    public GameObject SubmitButton;
    public GameObject SkipButton;
    public GameObject SubmittingRequest;
    public InputField CodeInput;

    public LocalizedText FriendName;

    public static ModalEnterReferAFriendCode ActiveInstance;

    #endregion INSPECTOR VARS

    #region EVENTS

    #endregion EVENTS

    #endregion PUBLIC VARIABLE DECLARATIONS

    #region PRIVATE VARIBALE DECLARATIONS

    /// <summary>
    /// Static, so it outlives the dialog. Show replaces it only when given a non-null handler;
    /// otherwise the previous handler stays.
    /// </summary>
    private static Action CompletionHandler;
    private bool isReady;

    #endregion PRIVATE VARIABLE DECLARATIONS

    #region PUBLIC STATIC METHODS

    public static void Show(Action completionHandler = null)
    {
        if (ActiveInstance != null)
            return;

        if(completionHandler != null)
            CompletionHandler = completionHandler;

        UI_Menu.Display("ModalEnterReferAFriendCode", false);
    }

    public static void Hide()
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

        ActiveInstance = this;

        Main.SetActive(true);
        Response.SetActive(false);

        DisplayUtils.SetUIObjectOpacity(Background, 0);
        // Starts the content two screen heights above its place and the background transparent,
        // ready for OpenSequence.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
    }

    #endregion UNITY CLASS METHODS

    #region PRIVATE CLASS METHODS

    IEnumerator OpenSequence()
    {
        isReady = false;

        // The background fades to 0.8 opacity. The content slides in after 0.2s, and taps open
        // after about 0.5s.
        LeanTween.alpha(Background.gameObject, .8f, .25f);

        yield return new WaitForSeconds(.2f);

        LeanTween.moveLocal(Content, Vector3.zero, .3f);

        yield return new WaitForSeconds(.3f);

        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        isReady = false;

        // Called at the start of closing, before the slide-out.
        if (CompletionHandler != null)
            CompletionHandler();

        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), .3f);

        yield return new WaitForSeconds(.2f);

        LeanTween.alpha(Background.gameObject, 0, .25f);

        yield return new WaitForSeconds(.3f);

        Close();
    }

    /// <summary>
    /// Receives the server's reply to a submitted code. It re-enables taps, then shows either the
    /// Response panel or an alert followed by a reset of Main.
    /// </summary>
    public void CodeResponseReceived(ReferAFriendResponse response)
    {
        isReady = true;

        if(response.CodeWasValid)
        {
            Response.SetActive(true);
            Main.SetActive(false);

            FriendName.SetText(response.AccountName, StringContainers.Local);
        }
        else
        {
            ModalAlert.ShowAlert(Localization.GetString(3987), Localization.GetString(3989));
            ReturnToMain();
        }
    }

    void OnCodeSubmitted(string text)
    {
        if(text.Length <= 0)
        {
            ModalAlert.ShowAlert(Localization.GetString(3987), Localization.GetString(3988));
            return;
        }

        // Stays 0 if Decode throws, so a code that fails to decode takes the same alert as one
        // that decodes to 0 or less.
        int code = 0;

        try 
        {
            // Codes are lower-cased both for decoding and for the request.
            code = FriendCodes.Decode(text.ToLower());

        }
        catch
        {
            Debug.Log("Friend Code Invalid");
        }    

        if(code <= 0)
        {
            ModalAlert.ShowAlert(Localization.GetString(3987), Localization.GetString(3989));
            return;
        }

        // Hides the buttons and locks the input while the request is outstanding; ReturnToMain
        // undoes this.
        SubmitButton.SetActive(false);
        SkipButton.SetActive(false);
        SubmittingRequest.SetActive(true);

        CodeInput.enabled = false;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        GameOperations.SubmitReferAFriendAccount(text.ToLower());
    }

    /// <summary>
    /// Same checks as OnCodeSubmitted, but it sends the confirm request and closes the dialog at
    /// once, without waiting for a reply.
    /// </summary>
    void OnCodeConfirmed(string text)
    {
        if(text.Length <= 0)
        {
            ModalAlert.ShowAlert(Localization.GetString(3987), Localization.GetString(3988));
            return;
        }

        int code = 0;

        try 
        {
            code = FriendCodes.Decode(text.ToLower());

        }
        catch
        {
            Debug.Log("Friend Code Invalid");
        }    

        if(code <= 0)
        {
            ModalAlert.ShowAlert(Localization.GetString(3987), Localization.GetString(3989));
            return;
        }

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        GameOperations.ConfirmReferAFriendAccount(text.ToLower());
        
        StartCoroutine(CloseSequence());
    }

    /// <summary>
    /// Brings back Main with its buttons and an empty, editable input, and hides the progress
    /// indicator.
    /// </summary>
    void ReturnToMain()
    {
        Response.SetActive(false);
        Main.SetActive(true);

        SubmitButton.SetActive(true);
        SkipButton.SetActive(true);
        SubmittingRequest.SetActive(false);
        
        CodeInput.enabled = true;
        CodeInput.text = string.Empty;
    }

    #endregion PRIVATE CLASS METHODS

    #region PUBLIC CLASS METHODS

    public void OnSubmitTapped()
    {
        if(isReady == false)
            return;

        // Empty input is ignored here without an alert.
        if(CodeInput.text.Length == 0)
            return;

        OnCodeSubmitted(CodeInput.text);
    }

    public void OnCancelTapped()
    {
        if(isReady == false)
            return;

        // Cancel also goes through CloseSequence, so the completion handler runs.
        StartCoroutine(CloseSequence());
    }

    public void OnConfirmTapped()
    {
        if(isReady == false)
            return;

        if(CodeInput.text.Length == 0)
            return;

        OnCodeConfirmed(CodeInput.text);
    }

    public void OnRetryTapped()
    {
        if(isReady == false)
            return;

        ReturnToMain();
    }
    
    #endregion PUBLIC CLASS METHODS
}
