/*
 * Login screen that handles both email/password and Facebook sign-in. Show defers display until
 * the default language has loaded. Awake restores the cached email, shows the startup panel and
 * subscribes to the GameOperations authentication events. OnDestroy unsubscribes from those events
 * and caches the typed email. The isReady flag gates every tap handler while a request is pending,
 * and each callback sets it back. Success moves the game to instance registration, while failures
 * show a localized alert chosen by the response code.
 */
using System;
using System.Collections.Generic;

using ICSharpCode.SharpZipLib.Zip;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Facebook;
using Facebook.Unity;

using TorlaNex.AppUtilities;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.Social.Models;

using PV = UnityEngine.PlayerPrefs;

public class LoginMenu : UI_Menu
{
	public GameObject
		Panel_Startup,
		Panel_Login;

	public InputField
		LoginEmailInput,
		LoginPasswordInput;

	/// <summary>
	/// Starts false so taps are ignored until Awake finishes setup. It is set false again while an
	/// authentication request is pending.
	/// </summary>
	private bool isReady = false;
	
	//Constructors
	
	public static LoginMenu ActiveInstance;

	public static void Show()
	{
		if (ActiveInstance != null)
		{
			return;
		}

		// When the language is not loaded, display is handed to AlertManager with CanLoad as the
		// condition and ShowDelayed as the action. Otherwise ShowDelayed runs at once.
		if (Localization.DefaultLanguageLoaded == false)
		{
			AlertManager.RegisterConditionalEvent(new AlertEventCondition(CanLoad), 
				new Action<object[]>(ShowDelayed));
		}
		else
		{
			ShowDelayed(null);
		}
	}

	/// <summary>
	/// Takes an object parameter so it can be used as the Action&lt;object[]&gt; registered in
	/// Show; the argument is ignored.
	/// </summary>
	public static void ShowDelayed(object obj)
	{
		UI_Menu.Display("LoginMenu", true); //Instantiate a Unity Prefab
	}

	public static void Hide()
	{
		if (ActiveInstance == null)
		{
			return;
		}

		ActiveInstance.Close();
		// Cleared here as well, so a following Show call is not blocked by the closed instance.
		ActiveInstance = null;
	}

	public static bool CanLoad()
	{
		return Localization.DefaultLanguageLoaded;
	}

	//Unity Runtime
	protected override void Awake()
	{
		base.Awake();
		ActiveInstance = this;
		StartupScreen.Hide();

		//Check for cached login email
		if (PV.HasKey("lle") == true)
		{
			LoginEmailInput.text = PV.GetString("lle");
		}

		EnableStartup();

		// These static event subscriptions must be matched by the removals in OnDestroy. Without
		// them, a destroyed menu would still receive authentication callbacks.
		GameOperations.OnAccountAuthenticated += OnUserAuthenticated;
		GameOperations.OnAccountAuthenticationFailed += OnUserAuthenticationFailed;

		isReady = true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameOperations.OnAccountAuthenticated -= OnUserAuthenticated;
		GameOperations.OnAccountAuthenticationFailed -= OnUserAuthenticationFailed;

		// Saved even when empty, so the next login menu starts with exactly the last typed value.
		PV.SetString("lle", LoginEmailInput.text);
	}

	//UI Setup
	private void EnableLogin()
	{
		Panel_Login.SetActive(true);
		Panel_Startup.SetActive(false);

		// The email field is restored from the cached value and the password is cleared every time
		// the login panel opens.
		LoginEmailInput.text = PV.GetString("lle", string.Empty);
		LoginPasswordInput.text = string.Empty;
	}

	private void EnableStartup()
	{
		Panel_Login.SetActive(false);
		Panel_Startup.SetActive(true);

		// Only a warning is logged here; the startup panel still shows even when the Facebook
		// plugin did not initialize.
		if(NetworkManager.FacebookInit == false)
        {
			SystemLogger.LogWarning("Unable to initialize Facebook Plugin", "STARTUP");
        }
	}

	//Authentication
	private void OnLoginRequest()
	{
		string email = LoginEmailInput.text;
		string pass = LoginPasswordInput.text;
		// Empty fields are rejected locally with an alert and leave isReady true, so the player
		// can retry without any server request.
		if (email.Length == 0)
		{
			ModalAlert.ShowAlert(Localization.GetString(3691), Localization.GetString(3692));
			return;
		}

		if (pass.Length == 0)
		{
			ModalAlert.ShowAlert(Localization.GetString(3691), Localization.GetString(3693));
			return;
		}

		// Blocks further taps until one of the authentication callbacks sets isReady back to true.
		isReady = false;
		AuthManager.AuthenticateUser(email, pass);
	}

	//Authentication Callbacks
	private void OnUserAuthenticated()
	{
		isReady = true;
		SoundManager.ExecuteSoundEvent("Login");
		Game.TransitionGameState(GameRunningState.InstanceRegistration);
	}

	private void OnUserAuthenticationFailed(AccountServerResponseCode errorCode, string error)
	{
		isReady = true;
	
		// A failure that arrives outside the login screen state only returns the game to that
		// state. The early return skips both the alert and the warning log.
		if (Game.gameState != GameRunningState.LoginScreen)
        {
			Debug.Log("Login Menu Authentication failed: Going to Login Screen");
			Game.TransitionGameState(GameRunningState.LoginScreen);
			return;
        }

		// Most cases share one alert title and differ only in the message ID. The unknown social
		// network and server offline cases use their own titles, and Success shows no alert.
		switch (errorCode)
		{
			case AccountServerResponseCode.AccountLocked:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3695));
				break;

			case AccountServerResponseCode.AccountNotFound:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3696));
				break;

			case AccountServerResponseCode.BattleServerError:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3697));
				break;

			case AccountServerResponseCode.DatabaseConnectionSevered:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3698));
				break;

			case AccountServerResponseCode.DeviceNotRegistered:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3699));
				break;

			case AccountServerResponseCode.GameServerOffline:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3700));
				break;

			case AccountServerResponseCode.IncompatibleVersion:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3701));
				break;

			case AccountServerResponseCode.InvalidCredentials:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3702));
				break;

			case AccountServerResponseCode.InvalidEmailAddress:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3703));
				break;

			case AccountServerResponseCode.InvalidPassword:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3704));
				break;

			case AccountServerResponseCode.InvalidPlatform:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3705));
				break;

			case AccountServerResponseCode.MaintenanceMode:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3706));
				break;

			case AccountServerResponseCode.MissingParameter:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3707));
				break;

			case AccountServerResponseCode.PasswordTooShort:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3708));
				break;

			case AccountServerResponseCode.Success:
				break;

			case AccountServerResponseCode.UnableToLogin:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3709));
				break;

			// Unknown errors are logged as errors here and are excluded from the warning log after
			// the switch.
			case AccountServerResponseCode.UnknownError:
				ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3715));
				SystemLogger.LogError(error, "AUTH");
				break;

			case AccountServerResponseCode.UnkownSocialNetworkError:
				ModalAlert.ShowAlert(Localization.GetString(3711), Localization.GetString(3712));
				SystemLogger.LogError(error, "AUTH");
				break;

			case AccountServerResponseCode.ServerOffline:
				ModalAlert.ShowAlert(Localization.GetString(3713), Localization.GetString(3714));
				break;

			case AccountServerResponseCode.SocialNetworkLogin:
                #region Social Network Login
				// With an active Facebook session, this response continues to the loading screen
				// the same way OnStartQuestTapped does. Without one, an alert is shown instead.
				if (Facebook.Unity.FB.IsLoggedIn == true)
				{
					SoundManager.ExecuteSoundEvent("Login");
					LoadingScreen.Show();
				}
				else
				{
					ModalAlert.ShowAlert(Localization.GetString(3694), Localization.GetString(3710));
				}
                #endregion
				break;

		}

		// Every other code, including Success, is logged as a warning with the server's error
		// text.
		if (errorCode != AccountServerResponseCode.UnknownError)
		{
			SystemLogger.LogWarning(error, "AUTH");
		}
	}

	//Authentication Error Handling
	private void OnLoginError(int errorCode)
	{
		isReady = true;

		// The numeric code is passed into the localized message so the player sees which error
		// occurred.
		ModalAlert.ShowAlert(Localization.GetString(3691), Localization.GetString(3716, errorCode));
	}

	//Authentication message handlers
	private void OnLoginComplete(Guid accountId)
	{
		isReady = true;
		Game.TransitionGameState(GameRunningState.InstanceRegistration);
	}

	//Facebook Login
	private void OnFBLoginRequest()
	{
		// Stays false while the login request is running. OnFBLogin or the authentication
		// callbacks set it back to true.
		isReady = false;

		ModalWaitScreen.Show(Localization.GetString(3717));
		// With an existing Facebook session, the wait screen closes at once and server
		// authentication starts directly. Otherwise the SDK login asks for the email read
		// permission and reports back to OnFBLogin.
		if (Facebook.Unity.FB.IsLoggedIn == true)
		{
			ModalWaitScreen.Hide();
			AuthenticateFacebookUser();
		}
		else
		{
			FB.LogInWithReadPermissions(new List<string>() { "email" }, OnFBLogin);
		}
	}

	private void OnFBLogin(IResult result)
	{
		isReady = true;
		ModalWaitScreen.Hide();

		Debug.Log($"OnFBLogin Called.");
		// A null result or a non-empty error ends the attempt, and only the error case shows an
		// alert. isReady was already reset, so the buttons work again.
		if (result == null)
		{
			Debug.Log($"OnFBLogin Error: Result is null.");
			return;
		}

		if (result.Error != null && result.Error != string.Empty)
		{
			Debug.Log($"OnFBLogin [Error is not null] Error: {result.Error}, Text: {(result.RawResult == null ? "Text is NULL" : result.RawResult)}");
			ModalAlert.ShowAlert(Localization.GetString(3718), result.Error);
			return;
		}

		// Exceptions while starting server authentication are only logged, which leaves the menu
		// usable for another attempt.
		try
		{
			if (Facebook.Unity.FB.IsLoggedIn == true)
			{
				AuthenticateFacebookUser();
			}
			else
			{
				Debug.Log($"OnFBLogin [Not logged in] Error: {(result.Error == null ? "Error is NULL" : result.Error)}, Text: {(result.RawResult == null ? "Text is NULL" : result.RawResult)}");
			}
		}
		catch (Exception e)
		{
			Debug.Log($"OnFBLogin [Exception Caught] Error [{(result.Error == null ? "Error is NULL" : result.Error)}], Text [{(result.RawResult == null ? "Text is NULL" : result.RawResult)}] Exception [{e.ToString()}]");
		}
	}

	private void AuthenticateFacebookUser()
    {
		Debug.Log($"AuthenticateFacebookUser: User is logged in. Authenticating user.");
		AuthManager.AuthenticateSocialUser(SocialNetworkProviders.Facebook);

		// The access token is read after the authentication request has been sent and is used here
		// only for logging.
		Debug.Log($"Facebook UserID: {AccessToken.CurrentAccessToken.UserId}");
	}

	//Event Triggers
	public void OnLoginNowTapped()
	{
		if (isReady == false)
		{
			return;
		}

		SoundManager.ExecuteSoundEvent("Click");
		EnableLogin();
	}

	public void OnStartQuestTapped()
	{
		if (isReady == false)
		{
			return;
		}

		// Goes to the loading screen without any credentials.
		SoundManager.ExecuteSoundEvent("Login");
		LoadingScreen.Show();
	}

	public void OnForgotPasswordTapped()
	{
		if (isReady == false)
		{
			return;
		}

		SoundManager.ExecuteSoundEvent("Click");
		// The password reset opens in the browser, and this menu stays as it is.
		Application.OpenURL("http://www.gamestudio.example/authorizepasswordreset");
	}

	public void OnLoginTapped()
	{
		if (isReady == false)
		{
			return;
		}

		SoundManager.ExecuteSoundEvent("Click");
		OnLoginRequest();
	}

	public void OnFacebookLoginTapped()
	{
		if (isReady == false)
		{
			return;
		}

		SoundManager.ExecuteSoundEvent("Click");
		OnFBLoginRequest();
	}

	public void OnGoBackTapped()
	{
		if (isReady == false)
		{
			return;
		}

		SoundManager.ExecuteSoundEvent("Click");
		// Going back and then reopening the login panel discards a newly typed email. This happens
		// because EnableLogin reloads the cached "lle" value, which only OnDestroy writes.
		EnableStartup();
	}
}
