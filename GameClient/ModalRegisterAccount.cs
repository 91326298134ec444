/*
 * A registration dialog that lets the player register by email and password or through Facebook
 * login. Show stores the static completion and failure callbacks, then asks iManager to display
 * the UI. Init subscribes to the GameOperations registration events and starts the slide-in, and
 * OnClose removes those subscriptions. The email path checks the fields locally before calling
 * AuthManager.RegisterUserAccount. The Facebook path calls FB.Login, then either registers a new
 * social user or binds the existing account. Server results arrive through the event handlers,
 * whose alerts lead to DismissModal; DismissModal updates the tutorial state and runs
 * CloseSequence, which removes the UI.
 */
using Facebook;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.Social.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class ModalRegisterAccount : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UILabel Message;
    public UIInput EmailInput;
    public UIInput EmailConfirmInput;
    public UIInput PasswordInput;
    public UIInput PasswordConfirmInput;
    public UILabel EmailError;
    public UILabel EmailConfirmError;
    public UILabel PasswordError;
    public UILabel PasswordConfirmError;
    public GameObject WithEmail;
    public GameObject SelectRegistrationOption;

    /// <summary>
    /// Static because Show runs before the instance exists. The instance created through DisplayUI
    /// calls these later, on success or on skip or failure.
    /// </summary>
    private static Action CompletionHandler;
    private static Action FailureHandler;
    /// <summary>
    /// Set in Init. Show does nothing while it is set, and ButtonPressed ignores presses routed to
    /// any other instance.
    /// </summary>
    private static ModalRegisterAccount ActiveInstance;
    /// <summary>
    /// False until OpenSequence starts the slide-in, and false again from the first step of
    /// CloseSequence, so button presses during either transition are ignored.
    /// </summary>
    private bool isReady;

    public static void Show(Action completionHandler, Action failureHandler = null)
    {
        // A second call while a dialog exists returns early and keeps the handlers of the first
        // call.
        if (ActiveInstance != null)
            return;

        CompletionHandler = completionHandler;
        FailureHandler = failureHandler;
        iManager.DisplayUI("ModalRegisterAccount", -6.2f, false);
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        // Attach account event handlers
        GameOperations.OnAccountRegistered += OnAccountRegistered;
        // These subscriptions are paired with the removals in OnClose; without those removals a
        // closed dialog would still react to registration events.
        GameOperations.OnAccountRegistrationFailed += OnAccountRegistrationFailed;

        // Set Text
        Message.text = "Registering enables multi-device support and account recovery features!";
        this.EmailError.enabled = false;
        this.EmailConfirmError.enabled = false;
        this.PasswordError.enabled = false;
        this.PasswordConfirmError.enabled = false;
        // The dialog opens on the option chooser, and the email form stays hidden until a
        // "registerWithEmail" press.
        this.SelectRegistrationOption.SetActive(true);
        this.WithEmail.SetActive(false);

        // Fade in elements
        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        // Parks Content two screen heights above its rest position, for example 2160 units on a
        // 1080-pixel-high screen, so OpenSequence can slide it down to zero.
        Content.transform.localPosition = Vector3.up * Screen.height * 2;
        StartCoroutine(OpenSequence());
    }

    public override void OnClose()
    {
        base.OnClose();

        // Detach account event handlers
        GameOperations.OnAccountRegistered -= OnAccountRegistered;
        GameOperations.OnAccountRegistrationFailed -= OnAccountRegistrationFailed;
    }

    private IEnumerator OpenSequence()
    {
        // Fades the background to 0.75 alpha, then after 0.2s slides Content in over 0.3s. isReady
        // becomes true as soon as the slide begins, not when it ends.
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tp = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        // to and from are overwritten after Begin so the slide always starts from the parked
        // position above the screen.
        tp.to = Vector3.zero;
        tp.from = Vector3.up * Screen.height * 2;
        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        // Input is cut off first; Content slides down off screen, the background fades after 0.2s,
        // and the UI is removed by _mID after another 0.3s.
        isReady = false;
        TweenPosition tp = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tp.to = Vector3.up * Screen.height * -2;
        tp.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);
        iManager.RemoveUI(_mID);
    }

    private void SubmitCredentials()
    {
        // Every marker is cleared first, so after a submit at most one error marker shows: the one
        // for the first failing check.
        this.EmailError.enabled = false;
        this.EmailConfirmError.enabled = false;
        this.PasswordError.enabled = false;
        this.PasswordConfirmError.enabled = false;

        // The only email check is that an '@' appears somewhere, so "a@" passes here; the server's
        // InvalidEmailAddress code covers anything stricter.
        if (!EmailInput.text.ToCharArray().Contains('@'))
        {
            this.Message.text = "Invalid Email Address.";
            this.EmailError.enabled = true;
            return;
        }


        if (EmailInput.text != EmailConfirmInput.text)
        {
            this.Message.text = "Email addresses do not match.";
            this.EmailConfirmError.enabled = true;
            return;
        }

        // Together with the next two checks, the password must be 8 to 16 ASCII letters or digits.
        // "abc12345" passes, "abc_1234" fails the pattern, and a 17-character password fails the
        // length check.
        if (PasswordInput.text.Length < 8)
        {
            this.Message.text = "Passwords must contain at least 8 characters.";
            this.PasswordError.enabled = true;
            return;
        }

        if (PasswordInput.text.Length > 16)
        {
            this.Message.text = "Passwords may contain no more than 16 characters.";
            this.PasswordError.enabled = true;
            return;
        }

        if (!Regex.IsMatch(PasswordInput.text, "^[a-zA-Z0-9]+$"))
        {
            this.Message.text = "Passwords may only contain letters [a-z] and numbers [0-9].";
            this.PasswordError.enabled = true;
            return;
        }

        // The confirmation is checked last, so a mismatch is only reported once the password
        // itself is valid.
        if (PasswordInput.text != PasswordConfirmInput.text)
        {
            this.Message.text = "Passwords do not match.";
            this.PasswordConfirmError.enabled = true;
            return;
        }
        // The request runs in the background; the wait overlay stays up until one of the event
        // handlers hides it.
        AuthManager.RegisterUserAccount(EmailInput.text, Account.DisplayName, PasswordInput.text);
        iWait.Show("Registering Account... Please Wait.", true);
    }

    /// <summary>
    /// Hides the wait overlay and runs the caller's completion callback. It then logs the analytics
    /// events and shows the success alert, whose button runs DismissModal. The failure handler also
    /// calls this for a Success code.
    /// </summary>
    private void OnAccountRegistered()
    {
        iWait.Hide();
        if (CompletionHandler != null)
            CompletionHandler();

        // Submit Fiksu Value
        if (FB.IsLoggedIn)
            ApmetrixCustom.logEvent(2, new string[] { "Completed", "Facebook_Registration", "Settings" });
        else
            ApmetrixCustom.logEvent(2, new string[] { "Completed", "Email_Registration", "Settings" });
        DisplayUtils.Log("Fiksu Registration Event fired: UTC " + DateTime.UtcNow.ToLongDateString() + ", " + DateTime.UtcNow.ToLongTimeString());
        Fiksu.UploadRegistrationEvent(String.Empty);

        iAlert.ShowAlert("Registration Success!", String.Format("You have successfully registered your account {0}! You can now add friends, chat, and send private messages as well as many other social features! Be sure to keep your email and password handy in case you need to recover your account.", Account.DisplayName), "Okay", DismissModal);
    }

    /// <summary>
    /// While the tutorial sequence is still running, DismissModal tells TutorialManager whether
    /// registration happened, judged by AuthManager.IsRegistered, and then closes the dialog. It is
    /// reached from the success alert, from SkipConfirmed and from OnFBLogin.
    /// </summary>
    private void DismissModal()
    {
        if (!TutorialManager.Instance.SequenceTutOver)
        {
            if (AuthManager.IsRegistered)
                TutorialManager.Instance.SubmittedRegistration();
            else
                TutorialManager.Instance.SkippedRegistration();
        }
        StartCoroutine(this.CloseSequence());
    }

    private void OnAccountRegistrationFailed(AccountServerResponseCode errorCode, string msg)
    {
        iWait.Hide();
        // Codes that the player can correct (email in use, invalid email, social account bound)
        // show an alert and leave the dialog open. Locked, device-bound and unrecognised codes run
        // SkipConfirmed after the alert. InvalidUsernameAndOrPassword runs it with no alert.
        switch (errorCode)
        {
            case AccountServerResponseCode.EmailAddressInUse:
                iAlert.ShowAlert("Registration Failed.", "The email you entered is already registered to an existing account. Please try another email address.", "Okay");
                break;

            case AccountServerResponseCode.AccountLocked:
                iAlert.ShowAlert("Registration Failed.", "This account has been temporarily locked by an administrator. Please contact support for further information.", "Okay", () => SkipConfirmed());
                break;

            case AccountServerResponseCode.InvalidUsernameAndOrPassword:
                SkipConfirmed();
                break;

            case AccountServerResponseCode.AccountAlreadyBound:
                iAlert.ShowAlert("Registration Failed.", "This device is already registered to another account.", "Okay", () => SkipConfirmed());
                break;

            case AccountServerResponseCode.InvalidEmailAddress:
                iAlert.ShowAlert("Registration Failed.", "The email you entered is not a valid email address.", "Okay");
                break;

            case AccountServerResponseCode.Success:
                OnAccountRegistered();
                break;
            case AccountServerResponseCode.SocialAccountAlreadyBound:
                iAlert.ShowAlert("Registration Failed", "Another Selrolin account is already bound to that Facebook Account.", "Okay");
                break;
            default:
                // Appends the code's enum name and the server's message, so unexpected codes can
                // be told apart in reports.
                iAlert.ShowAlert("Registration Failed.", "An Error occurred processing your registration credentials. Please try again later." + "\nError Code[" + errorCode.ToString() + "]: " + msg, "Okay", () => SkipConfirmed());
                break;
        }
    }

    private void SkipRegistration()
    {
        // "Yes" runs SkipConfirmed. "No" carries no action, so only the alert closes and the
        // registration dialog stays.
        iAlert.ShowAlert("Cancel Registration?", "Registering your account allows for account recovery and play on multiple devices. It also enables social elements like friend lists and private messages." + "\n\nYou can register at any time from the settings menu.", new Dictionary<string, Action>()
        {
            {"Yes", () => SkipConfirmed() },
            {"No", null}
        });
    }

    private void SkipConfirmed()
    {
        // The caller's failure callback runs before the tutorial bookkeeping and the close in
        // DismissModal.
        if (FailureHandler != null)
            FailureHandler();

        this.DismissModal();
    }

    void OnFBLogin(FBResult result)
    {
        // On a login error the wait overlay is hidden and the error is shown, but the dialog stays
        // open so another option can be tried.
        if (result.Error != null && result.Error != string.Empty)
        {
            iWait.Hide();
            DisplayUtils.Log(result.Error);
            DisplayUtils.Log(result.Text);
            iAlert.ShowAlert("An error occurred:", result.Error, "Okay");
            return;
        }
        else
        {
            try
            {
                if (FB.IsLoggedIn)
                {
                    if (!AuthManager.IsRegistered)
                    {
                        // Sends the part of the display name before the first '#': "Name#1234"
                        // becomes "Name", and a name without '#' is sent whole.
                        GameOperations.RequestRegisterSocialUser(TorlaNex.Social.Models.SocialNetworkProviders.Facebook, Account.DisplayName.Split('#')[0]);
                    }
                    else
                    {
                        // An already registered account gets Facebook bound to it instead of a new
                        // social user.
                        GameOperations.BindSocialAccountRequest(TorlaNex.Social.Models.SocialNetworkProviders.Facebook);
                    }
                    DisplayUtils.Log("Facebook UserID: " + FB.UserId);
                    // The return skips the DismissModal call below; the dialog closes once the
                    // server answers.
                    return;
                }
                else
                {
                    // Login finished without an error but without a session, so the attempt counts
                    // as a failure and falls through to DismissModal.
                    iWait.Hide();
                    if (FailureHandler != null)
                        FailureHandler();
                }
            }
            catch
            {
                // Hides the overlay and reports failure before rethrowing, so the overlay does not
                // stay up; DismissModal is not reached on this path.
                iWait.Hide();
                if (FailureHandler != null)
                    FailureHandler();
                throw;
            }
        }

        DismissModal();
    }

    public override void ButtonPressed(iButton button)
    {
        if (ActiveInstance != this)
            return;

        if (!isReady)
            return;

        // The click plays for any press that passes the guards, even a _TYPE that no case handles.
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        switch (button._TYPE)
        {
            case "registerWithEmail":
                this.SelectRegistrationOption.SetActive(false);
                this.WithEmail.SetActive(true);
                break;
            case "registerWithFacebook":
                // OnFBLogin hides this overlay on an error or when no session results. On the
                // logged-in path it stays up while the server request runs.
                iWait.Show("Registering Account...");
                FB.Login("email", this.OnFBLogin);
                break;
            case "submit":
                this.SubmitCredentials();
                break;
            case "skip":
                this.SkipRegistration();
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
