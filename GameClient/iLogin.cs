/*
 * Runs the login screen, which moves between a startup panel, an email/password panel and a
 * reset-password panel and sends either typed credentials or a Facebook session on for
 * authentication. Init subscribes to the static account-authenticated and authentication-failed
 * events, and OnClose unsubscribes, so only a live screen reacts to results. ButtonPressed routes
 * every button by its type string and ignores input while isReady is false. A request clears that
 * flag and the result handlers set it again. The email field is saved to player prefs on close and
 * restored on the next Init.
 */
using UnityEngine;
using System;
using System.Text;

using TorlaNex.Network.Models;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.Social.Models;

using TorlaNex.AppUtilities;

using TorlaNex.MightAndMayhem.Client;

using Facebook;

public class iLogin : iManager
{
	/// <summary>
	/// EnableLogin and EnableStartup each leave exactly one of the login and startup panels active
	/// and close the reset panel; EnableForgotPasswordModal turns the reset panel on without
	/// touching the other two.
	/// </summary>
	public GameObject Panel_Startup;
	public GameObject Panel_Login;
	public GameObject Panel_ResetPassword;
	public UILabel _ForgotPasswordErrorMessage;
	public UILabel _ForgotPasswordErrorAsteriskEmail;
	public UIInput _LoginEmailInput;
	public UIInput _LoginPasswordInput;
	public UIInput _ForgotPasswordEmailInput;
	/// <summary>
	/// Gate for ButtonPressed: cleared when an email or Facebook login starts and set back by the
	/// result handlers, so a second request can't be fired while one is pending.
	/// </summary>
	bool isReady;
	/// <summary>
	/// Set by Init on the created instance and cleared by Hide; Show does nothing while it is
	/// non-null.
	/// </summary>
	public static iManager ins;

	public static void Show()
	{
		if (ins != null) return;
		// Depth -0.9 without clearing other UI; the screen is only queued here, so ins remains
		// null until Init runs on the instance.
		DisplayUI("iLogin", -0.9f, false);
	}

	public static void Hide()
	{
		// Needs ins to have been set by Init; if the id is no longer registered as active,
		// RemoveUI returns false and nothing is removed.
		RemoveUI(ins._mID);
		ins = null;
	}

	public override void Init()
	{
		base.Init();

		ins = this;

		// The startup splash is hidden only once this screen has actually been instantiated.
		StartupScreen.Hide();

		// Restores the address that OnClose stored under the same key.
		if (PlayerPrefs.HasKey("lle"))
		{
			_LoginEmailInput.text = PlayerPrefs.GetString("lle");
		}

		EnableStartup();

		// These are static events, so the matching removals in OnClose are required or a destroyed
		// screen would keep receiving authentication results.
		GameOperations.OnAccountAuthenticated += OnUserAuthenticated;
		GameOperations.OnAccountAuthenticationFailed += OnUserAuthenticationFailed;

		isReady = true;
	}

	public override void OnClose()
	{
		GameOperations.OnAccountAuthenticated -= OnUserAuthenticated;
		GameOperations.OnAccountAuthenticationFailed -= OnUserAuthenticationFailed;

		// Whatever the field holds is saved, even an empty string or an address that failed to log
		// in.
		PlayerPrefs.SetString("lle", _LoginEmailInput.text);

		base.OnClose();
	}

	private void EnableForgotPasswordModal()
	{
		Panel_ResetPassword.SetActive(true);

		_ForgotPasswordErrorMessage.text = String.Empty;
		_ForgotPasswordEmailInput.label.text = String.Empty;
		_ForgotPasswordErrorAsteriskEmail.enabled = false;
		_ForgotPasswordEmailInput.selected = true;
	}

	private void EnableLogin()
	{
		Panel_Login.SetActive(true);
		Panel_Startup.SetActive(false);
		Panel_ResetPassword.SetActive(false);

		_LoginEmailInput.label.text = String.Empty;
		_LoginPasswordInput.label.text = String.Empty;
	}

	private void EnableStartup()
	{
		Panel_Login.SetActive(false);
		Panel_Startup.SetActive(true);
		Panel_ResetPassword.SetActive(false);

		// A failed Facebook initialisation is only logged; the startup panel is shown regardless.
		if (!NetworkManager.FacebookInit)
		{
			SystemLogger.LogWarning("Unable to initialize Facebook Plugin", "STARTUP");
		}
	}

	private void OnLoginRequest()
	{
		string email = _LoginEmailInput.text;
		string password = _LoginPasswordInput.text;

		// Only emptiness is checked on the client; an address like "abc" passes and is judged by
		// the authentication call.
		if (email.Length == 0)
		{
			iAlert.ShowAlert("Login Error", "The email address entered is not valid.", "Okay");
			return;
		}

		if (password.Length == 0)
		{
			iAlert.ShowAlert("Login Error", "The password entered is not valid.", "Okay");
			return;
		}

		// Blocks further button input until one of the result handlers re-enables it.
		isReady = false;

		AuthManager.AuthenticateUser(email, password);
	}

	/// <summary>
	/// Success path: re-enables input, plays the login sound and moves the game to instance
	/// registration.
	/// </summary>
	private void OnUserAuthenticated()
	{
		isReady = true;
		SoundManager.ExecuteSoundEvent("Login");
		// Login is successful, notify session is ready
		Game.TransitionGameState(GameRunningState.InstanceRegistration);
	}

	/// <summary>
	/// Turns a server response code into a user-facing alert, but only while the game is still on
	/// the login screen; otherwise it shows nothing and just returns the game to that screen.
	/// </summary>
	private void OnUserAuthenticationFailed(AccountServerResponseCode errorCode, string error)
	{
		isReady = true;

		if (Game.gameState != GameRunningState.LoginScreen)
		{
			// Ignore error completely...already switched to new state
			Game.TransitionGameState(GameRunningState.LoginScreen);
			return;
		}

		// ErrorUnknown and any code not listed produce no alert, but still fall through to the
		// warning log below.
		switch (errorCode)
		{
			case AccountServerResponseCode.ErrorAlreadyLoggedIn:
				iAlert.ShowAlert("Login Failed", "The account is already logged in from another location.", "Okay");
				break;
			case AccountServerResponseCode.ErrorAccountLocked:
				iAlert.ShowAlert("Login Failed", "The account is currently locked.", "Okay");
				break;
			case AccountServerResponseCode.ErrorCanceledByUser:
				iAlert.ShowAlert("Login Failed", "Login request canceled by user.", "Okay");
				break;
			case AccountServerResponseCode.ErrorAlreadyLoggedInOnDevice:
				iAlert.ShowAlert("Login Failed", "The account is already logged in on this device.", "Okay");
				break;
			case AccountServerResponseCode.ErrorInvalidEmail:
				iAlert.ShowAlert("Login Failed", "Invalid email address. No account exists with that address.", "Okay");
				break;
			case AccountServerResponseCode.ErrorInvalidClientApplication:
				iAlert.ShowAlert("Login Failed", "The account is not permitted to access this application.", "Okay");
				break;
			case AccountServerResponseCode.ErrorInvalidClientDeveloper:
				iAlert.ShowAlert("Login Failed", "The account is not a registered developer account.", "Okay");
				break;
			case AccountServerResponseCode.ErrorInvalidLoginCredentials:
				iAlert.ShowAlert("Login Failed", "Invalid email address or password. Please try again.", "Okay");
				break;
			case AccountServerResponseCode.ErrorInternalFailedSessionCreation:
				iAlert.ShowAlert("Login Failed", "The server was unable to create a valid session for this account.", "Okay");
				break;
			case AccountServerResponseCode.ErrorMalformedRequest:
				iAlert.ShowAlert("Login Failed", "Malformed request. Please try restarting the application.", "Okay");
				break;
			case AccountServerResponseCode.ErrorNetworkConnectionFailure:
				iAlert.ShowAlert("Login Failed", "Unable to connect to the server.", "Okay");
				break;
			case AccountServerResponseCode.ErrorPasswordNoLongerValid:
				iAlert.ShowAlert("Login Failed", "The supplied password is no longer a valid password.", "Okay");
				break;
			case AccountServerResponseCode.ErrorUnauthorizedRequest:
				iAlert.ShowAlert("Login Failed", "The account session has expired. Please try restarting the application.", "Okay");
				break;
			case AccountServerResponseCode.ErrorSocialTokenAlreadyBound:
				iAlert.ShowAlert("Login Failed", "Another account is already bound to this social token.", "Okay");
				break;
			case AccountServerResponseCode.ErrorUnknown:
				break;
			case AccountServerResponseCode.ErrorInvalidDeviceType:
				iAlert.ShowAlert("Login Failed", "This device is not supported by this application.", "Okay");
				break;
			case AccountServerResponseCode.ErrorOther:
				iAlert.ShowAlert("Login Failed", "Unknown Error. Please try restarting the application.", "Okay");
				SystemLogger.LogError(error, "AUTH");
				break;
			// This code arrives through the failure event; here the error argument holds the
			// account address and is inserted into the success message.
			case AccountServerResponseCode.SuccessResetPassword:
				iAlert.ShowAlert("Password Successfully Reset!", "The password for the account registered under " + error.ToString() + " has successfully been reset! Please check your email for the new temporary password you will use to login.", "Okay");
				SystemLogger.LogError(error, "AUTH");
				break;
			case AccountServerResponseCode.ErrorResetPasswordInvalidEmail:
				iAlert.ShowAlert("Invalid Email", "No account exists under the requested email. Please check for spelling errors and try again.", "Okay");
				break;
			case AccountServerResponseCode.ErrorUnableToBindSocialAccount:
				// If the Facebook session is still logged in despite the bind failure, the game
				// continues exactly as the startQuest button does; only without a session is an
				// alert shown.
				if (FB.IsLoggedIn)
				{
					SoundManager.ExecuteSoundEvent("Login");
					LoadingScreen.Show();
				}
				else
				{
					iAlert.ShowAlert("Login Failed", "Unable to process your social network login at this time. Please try again. If this issue persists, make sure your Internet connection is working properly and contact support if you need further assistance.", "Okay");
				}
				break;
			default:
				break;
		}

		// Log the failures that were not already logged as errors
		if (errorCode != AccountServerResponseCode.ErrorOther)
		{
			SystemLogger.LogWarning(error, "AUTH");
		}
	}

	/// <summary>
	/// No code has its own case, so every value falls to default, e.g. 42 shows "Error Code 42".
	/// </summary>
	private void OnLoginError(int errorCode)
	{
		isReady = true;
		
		switch (errorCode)
		{
		    default:
				iAlert.ShowAlert("Login Error", "Error Code " + errorCode.ToString(), "Okay");
				break;
		
		}
	}
	
	/// <summary>
	/// Same transition as OnUserAuthenticated but without the login sound; the account id is not
	/// read.
	/// </summary>
	private void OnLoginComplete(Guid accountId)
	{	
		isReady = true;
		
		// Login is successful, notify session is ready
		Game.TransitionGameState(GameRunningState.InstanceRegistration);
	}

	void OnFBLoginRequest()
	{
		// The wait indicator shown here stays up until OnFBLogin's finally block hides it.
		isReady = false;
		
		iWait.Show("Contacting Facebook...");
		// Asks Facebook for the email permission and hands the result to OnFBLogin.
		FB.Login("email", OnFBLogin);
	}

	void OnFBLogin(FBResult result)
	{
		// The finally block hides the wait indicator and restores isReady on every exit, including
		// the early return on error and any exception thrown inside.
		try
		{
			// Only a non-null, non-empty Error counts as a failure; it is logged together with the
			// raw response text and shown to the user.
			if (result.Error != null && result.Error != String.Empty)
			{
				DisplayUtils.Log(result.Error);
				DisplayUtils.Log(result.Text);
				
				iAlert.ShowAlert("Login Error", result.Error, "Okay");
				
				return;
			}
			else
			{
				// No error but no active session means the dialog was dismissed; that case is only
				// logged as a warning.
				if (FB.IsLoggedIn)
				{
					// Send Facebook login data to server for processing
					ApmetrixCustom.logEvent(ApmetrixCustom.Corporate.KeyEvent.RegComplete, new string[] { "Completed", "Facebook_Registration", "Login" });	
					// Logs a registration-complete key event before passing the Facebook session
					// to authentication.
					AuthManager.AuthenticateSocialUser(SocialNetworkProviders.Facebook);

					DisplayUtils.Log("Facebook UserID: " + FB.UserId);
				}
				else
				{
					DisplayUtils.LogWarning("User canceled Facebook login");
				}
			}
		}
		finally
		{
			iWait.Hide();
			
			isReady = true;
		}
	}

	// Login command is only enabled when not in the midst of any progress tasks
	public override void ButtonPressed(iButton button)
	{
		// All buttons, including navigation such as goBack, are ignored while a request is
		// pending; the click sound plays only for accepted presses.
		if (!isReady) return;

		SoundManager.ExecuteSoundEvent("Click");

		// Dispatch is by the button's _TYPE string; an unrecognised type only plays the click
		// sound.
		switch (button._TYPE)
		{
			case "loginNow":
				EnableLogin();
				break;
			case "startQuest":
				SoundManager.ExecuteSoundEvent("Login");
				LoadingScreen.Show();
				break;
			case "forgotPassword":
				// Password recovery opens in the system browser rather than the in-app reset
				// panel.
				Application.OpenURL("http://www.studio.example/authorizepasswordreset");
				break;
			case "resetPasswordClose":
				Panel_ResetPassword.SetActive(false);
				break;
			case "login":
				OnLoginRequest();
				break;
			case "fbLogin":
				OnFBLoginRequest();
				break;
			case "resetPasswordSubmit":
				// Sends the reset for the typed address and returns to the login panel straight
				// away, without waiting for any reply.
				Account.ResetPassword(_ForgotPasswordEmailInput.text);
				EnableLogin();
				break;
			case "goBack":
				EnableStartup();
				break;
		}
	}

	public override void ButtonContextPressed(iButton button)
	{
		// Context presses behave exactly like normal presses, including the isReady gate.
		ButtonPressed(button);
	}
}
