/*
 * A static controller that runs client startup as a state machine. TransitionGameState records the
 * new state and may queue a screen name in NextUI. The GameStateLoop coroutine started by Run
 * calls the handler for the current state once, shows the queued screen, then polls until the
 * state changes. Init must run first on the main thread: it records the thread ID, routes
 * SystemLogger output to Unity's Debug, registers two server operation handlers and makes sure the
 * manager components exist. Most handlers only send requests, and the state moves on when other
 * code calls TransitionGameState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using TorlaNex.Authentication.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.AppUtilities;
using TorlaNex.Social.Models;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Set in Init; IsMainThread compares the current thread against it.
	/// </summary>
	public static int mainThreadID;
	public delegate void StateHandler();
	
	/// <summary>
	/// Volatile, so each read in GameStateLoop's polling gets the latest written value.
	/// </summary>
	private static volatile GameRunningState _gameState;
	public static GameRunningState gameState {
		get { return _gameState; }
		set { SystemLogger.Log("Setting gameState to: " + value.ToString()); _gameState = value; }
	}
	
	public static ManagerInit _uiManager;
	public static NetworkManager _networkManager;
	public static GameOperationsManager _gameOperationsManager;

	public static SelrolinDeviceTypes DeviceTypeID = SelrolinDeviceTypes.UnityTablet;

	public static string StartupScreenRef = "StartupScreen";
	public static string LoadingScreenRef = "LoadingScreen";
	public static string LoginScreenRef = "iLogin";

	/// <summary>
	/// Checked only at the top of each loop pass, so it takes effect after the next state change.
	/// </summary>
	public static volatile bool Stopping = false;

	public static string NextUI = StartupScreenRef;

	public static bool IsMainThread { get {  return Thread.CurrentThread.ManagedThreadId == mainThreadID; } }

	public static void GameSyncMessage(ServerOperationItemModel op)
	{
		// The operation data is read as a string message, which is logged and passed on as the
		// disconnect reason.
		string result = OpSerializer<string>.Deserialize(op.data);
		Debug.LogError(result);
		NetworkManager.ins.ForceDisconnect(result);
	}

	public static bool FBLoginAttempted = false;

	public static void Init(ManagerInit uiManager)
	{
		SystemLogger.OnLogDebug += Debug.Log;
		SystemLogger.OnLogInformation += Debug.Log;
		SystemLogger.OnLogException += Debug.LogException;
		SystemLogger.OnLogError += Debug.LogError;
		SystemLogger.OnLogWarning += Debug.LogWarning;

		mainThreadID = Thread.CurrentThread.ManagedThreadId;

		_uiManager = uiManager;
		GameOperations.RegisterOpHandler(GameServerOps.Refresh, GoAllSplodyOpHandler);
		GameOperations.RegisterOpHandler(GameServerOps.GameMessage, GameSyncMessage);

		_networkManager = _uiManager.gameObject.GetComponent<NetworkManager>();
		if (_networkManager == null)
			_networkManager = _uiManager.gameObject.AddComponent<NetworkManager>();

		_gameOperationsManager = _uiManager.gameObject.GetComponent<GameOperationsManager>();
		if (_gameOperationsManager == null)
			_gameOperationsManager = _uiManager.gameObject.AddComponent<GameOperationsManager>();

		TransitionGameState(GameRunningState.Startup);
	}

	private static void TransitionUI()
	{
		// An empty string means no screen is queued. A name that matches no case is still cleared,
		// and nothing is shown.
		if (NextUI != string.Empty)
		{
			SystemLogger.LogDebug("NextUI = " + NextUI, "GAMESTATE");
			switch (NextUI)
			{
				case "StartupScreen": 
					StartupScreen.Show();
					break;
				case "LoadingScreen":
					LoadingScreen.Show();
					break;
				case "iLogin":
					iLogin.Show();
					break;
				case "ModalDisconnected":
					ModalDisconnected.Show();
					break;
				case "ModalUnableToConnect":
					ModalUnableToConnect.Show();
					break;
			}
			NextUI = string.Empty;
		}
	}

	public static StateHandler GameStateHandler()
	{
		// NeedUpdateToPlay shows an alert and returns null, so the loop runs no handler. Shutdown,
		// ZombieApocalypse and unknown states throw, and GameStateLoop catches that and stops.
		switch (gameState)
		{
			case GameRunningState.Startup:
				return StartupState;
			case GameRunningState.Authentication:
				return AuthClientStartup;
			case GameRunningState.GameServerConnecting:
				return GameServerConnection;
			case GameRunningState.DeviceRegistration:
				return DeviceRegistration;
			case GameRunningState.LoginScreen:
				return DisplayLoginScreen;
			case GameRunningState.InstanceRegistration:
				return InstanceServerRegistration;
			case GameRunningState.GameMetadataLoad:
				return GameDataStartup;
			case GameRunningState.AccountDataLoad:
				return LoadAccountData;
			case GameRunningState.NetworkError:
				return NetworkError;
			case GameRunningState.Running:
				return LaunchGame;
			case GameRunningState.AutoSocialLogin:
				return SocialAccountRegistration;
			case GameRunningState.FatalException:
				return GoAllSplodyNetHandler;
			case GameRunningState.NeedUpdateToPlay:
				DisplayUtils.ShowAlert("Game Update", "An update is available. Please update to continue playing.", "OK");
				return null; 
			case GameRunningState.Shutdown: 
			case GameRunningState.ZombieApocalypse:
			default:
				throw new SystemException("The zombies are coming, grab a shotgun");
		}			
	}

	public static bool IsErrorState(GameRunningState aState)
	{
		foreach(GameRunningState aGRS in new GameRunningState [] { GameRunningState.FatalException,
			GameRunningState.NetworkError,
			GameRunningState.ZombieApocalypse
		})
		{
			if (aGRS == aState)
				return true;
		}
		return false;
	}

	public static void TransitionGameState(GameRunningState newState)
	{
		SystemLogger.LogWarning(string.Format("A request was made to transition the game from {0} to {1}", gameState.ToString(), newState.ToString()));
		// A request for the current state does nothing, so handlers and screens do not run again.
		if (gameState != newState)
		{
			// Leaving LoginScreen for any state that is not an error queues StartupScreen. For
			// example, LoginScreen to Authentication sets NextUI to "StartupScreen".
			if (gameState == GameRunningState.LoginScreen && !IsErrorState(newState))
			{
				NextUI = "StartupScreen";
				gameState = newState;
			}
			else if (gameState != newState)
			{
				// Only the three error states queue a modal here; for other states NextUI keeps
				// whatever was already queued.
				switch (newState)
				{
					case (GameRunningState.NetworkError):
						NextUI = "ModalDisconnected";
						break;
					case (GameRunningState.FatalException):
						NextUI = "ModalUnableToConnect";
						break;
					case (GameRunningState.ZombieApocalypse):
						NextUI = "ModalUnableToConnect";
						break;
				}
				gameState = newState;
				SystemLogger.LogWarning(string.Format("Game State Transition to {0}", gameState.ToString()));

			}

		}
	}

	public static IEnumerator GameStateLoop()
	{
		GameRunningState activeState = gameState;
		while (Stopping == false)
		{
			try
			{
				// A handler may call TransitionGameState itself, as DisplayLoginScreen does for
				// AutoSocialLogin. In that case the polling below ends at once and the new state's
				// handler runs on the next pass.
				StateHandler activeStateLoop = GameStateHandler();
				SystemLogger.Log("Starting game state: " + activeState.ToString());
				if (activeStateLoop != null)
					activeStateLoop();
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				// After an exception the coroutine ends, and no later state is handled.
				break;
			}

			// Runs after the handler, so a screen queued by the handler or by a transition inside
			// it is shown.
			TransitionUI();

			while (gameState == activeState)
			{
				yield return new WaitForSeconds(0.1f);
			}
			activeState = gameState;
		}
	}

	public static void Run()
	{
		_uiManager.StartCoroutine(GameStateLoop());
	}
	
	// =========================== GAMESTATE STATES ====================================
	public static void DisplayLoginScreen()
	{
		// FBLoginAttempted is set before the transition and is never cleared in this class, so
		// automatic social login is tried at most once.
		if (NetworkManager.FacebookInit && FB.IsLoggedIn && FBLoginAttempted == false)
		{
			DisplayUtils.Log("Facebook is initialized and the user is logged in - need to transition to auto-registration");
            FBLoginAttempted = true;
            TransitionGameState(GameRunningState.AutoSocialLogin);
		}
		else if (Account.HasProfileItem("tutOver") && Account.GetProfileItem("tutOver") == "true")
		{
			NextUI = LoadingScreenRef;
		}
        else
		{
			NextUI = LoginScreenRef;			
		}
	}

	public static void GameServerConnection()
	{
		NetworkManager.InitServerConnection();
	}

	public static void AuthClientStartup()
	{
		AuthManager.Init();
	}

	public static void DeviceRegistration() { GameOperations.RequestRegisterDevice(); }

	public static void SocialAccountRegistration()
	{
		if (FB.IsLoggedIn)
		{
			iWait.Show("Communicating with Facebook...");
			// The reply arrives later in OnFBUserData, which hides the wait screen.
			FB.API("me?fields=username,email", Facebook.HttpMethod.GET, OnFBUserData);
		}
		else
		{
            TransitionGameState(GameRunningState.LoginScreen);
			return;
		}
	}

	public static void OnFBUserData(FBResult result)
	{
		iWait.Hide();
		if (string.IsNullOrEmpty(result.Error))
		{
			Dictionary<string, object> jObj = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			// A missing username falls back to "Player" and a missing email to an empty string.
			string userName = (jObj.ContainsKey("username")) ? jObj["username"] as string : "Player";
			string email = (jObj.ContainsKey("email")) ? jObj["email"] as string : string.Empty;

			if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(email))
			{
				DisplayUtils.LogWarning(string.Format("Attempting automatic account creation with: \nUserName: {0}\nEmail: {1}\n SocialAccountID: {2}", userName, email, FB.UserId));
                TransitionGameState(GameRunningState.LoginScreen);
        	}
		}
		else
		{
			SystemLogger.LogError(result.Error);
			TransitionGameState(GameRunningState.LoginScreen);
		}
	}

	static bool flReady = false;
	public static IEnumerator FacebookFriendListUpdate()
	{
		if (FB.IsLoggedIn)
		{							
			FB.API("fql?q=SELECT uid, name, is_app_user FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me()) AND is_app_user = 1", Facebook.HttpMethod.GET, OnFBFriendList);
			// flReady is set by OnFBFriendList, and this loop checks it once a second.
			while(flReady == false)
			{
				yield return new WaitForSeconds(1.0f);
			}
		}
	}

	public static void OnFBFriendList(FBResult result)
	{
		flReady = true;
		if (result.Error != null && result.Error != string.Empty)
		{
		}
		else
		{
			DisplayUtils.Log("Facebook friends list request results: " + result.Text);
		}
	}


	// send data requests
	public static void InstanceServerRegistration()
	{
		GameOperations.RequestValidateSession(AuthManager.authSessionGuid);
	}

	public static void LoadAccountData()
	{
		GameOperations.RequestAccountDataLoad();
	}

	public static void GameDataStartup()
	{
		// The language request is sent each time this state runs, whether or not metadata is
		// already loaded.
		Localization.RequestLanguage(Localization.CurrentLanguage);
		if (GameMetadata.GameMetadataLoaded)
            TransitionGameState(GameRunningState.AccountDataLoad);
		else
		{
			// If the local cache cannot be loaded, a copy is requested from the server and the
			// state stays GameMetadataLoad here.
			if (GameMetadata.LoadGameData() == false)
			{
				DisplayUtils.LogWarning("Unable to load locally cached copy of metadata, requesting a new copy from the server");
				GameOperations.RequestGameDataLoad();
			}
			else
			{
                TransitionGameState(GameRunningState.AccountDataLoad);
			}
		}
	}

	public static void StartupState()
	{
		NextUI = "StartupScreen";
	}

	public static void LaunchGame() { NextUI = "LoadingScreen"; }

	public static void Shutdown() { Stopping = true; }

	public static void NetworkError()
	{		
		Account.Reset();
	}

	public static void ResetNetworking()
	{
		// The state is set to Startup before the network manager runs again.
		TransitionGameState(GameRunningState.Startup);
		_networkManager.Run();
	}

	/// <summary>
	/// The FatalException state reuses the server operation handler, passing null because there is
	/// no operation.
	/// </summary>
	public static void GoAllSplodyNetHandler() { GoAllSplodyOpHandler(null); }
	public static void GoAllSplodyOpHandler(ServerOperationItemModel sop)
	{
		Account.Reset();
		SystemLogger.LogError("ERROR: Unhandled Null Reference Exception.");
	}
}
