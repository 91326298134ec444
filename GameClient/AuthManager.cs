/*
 * Keeps the player's authentication state in one static AuthClientConfigModel and stores it on
 * disk as serialized bytes in a file under Unity's persistentDataPath. Awake creates a blank
 * config, and Init then sets the file path and replaces that config with the saved one, or with a
 * fresh one when loading fails. Init must run before SaveConfig can write, because it sets the
 * path. StartPlayerAuthentication picks the next game state from whichever GUIDs are set. Server
 * session responses go through SetAuthSessionInfo, and ClearAuthData resets the data; both write
 * to disk straight away.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Auth;
using UnityEngine;
using TorlaNex.Authentication.Client.Models;
using System.IO;

using TorlaNex.Social.Models;

public class AuthManager : MonoBehaviour
{
    public static AuthClientConfigModel AuthConfig;
    internal static string AUTH_CONFIG_FILE;

    private static string AUTH_CONFIG = "selrolin_auth_config.txt";
    private static string TAG = "[SelrolinAuthClient] ";
    
    private static Guid _applicationGuid = new Guid("00000000-0000-0000-0000-000000000000");

    /// <summary>
    /// Returns false when no config exists yet, instead of reading a field from a null config.
    /// </summary>
    public static bool IsRegistered { get { if (AuthConfig == null) return false; return AuthConfig.IsRegistered; } }

    public static string displayName { 
        get {return AuthConfig.DisplayName;}
        set { AuthConfig.DisplayName = value; }
    }
    public static Guid accountGuid { get { return AuthConfig.AccountGuid;} }
    public static Guid deviceGuid { get { return AuthConfig.DeviceGuid;} }
    public static string accountEmail { get { return AuthConfig.AccountEmail; } }
    public static int accountID { get { return AuthConfig.AccountID; } }
    public static Guid ApplicationGuid { get { return _applicationGuid; } }
    public static Guid authSessionGuid { get { return AuthConfig.SessionGuid; } }
    /// <summary>
    /// Becomes true once a session response has supplied a non-empty account GUID.
    /// </summary>
    public static bool HaveAuthData { get { return AuthConfig.AccountGuid != Guid.Empty; } }

    public static String SocialLoginToken { get { return AuthConfig.SocialLoginToken; } }
    public static String SocialAccountID { get { return AuthConfig.SocialAccountID; } }

    public static SocialNetworkProviders SocialNetworkProvider { get { return AuthConfig.SocialTokenProvider; } }
    /// <summary>
    /// True when the account's role (sent with its session) is a moderator's or an admin's.
    /// </summary>
    public static bool IsModOrAdmin { get { if (AuthConfig == null || AuthConfig.Role == null) return false; return string.Equals(AuthConfig.Role, "Moderator", StringComparison.OrdinalIgnoreCase) || string.Equals(AuthConfig.Role, "Admin", StringComparison.OrdinalIgnoreCase); } }

    public void Awake ()
    {
        // Gives the static accessors an object to read before Init; LoadAuthConfig later replaces
        // this instance.
        AuthConfig = new AuthClientConfigModel ();
    }
    /// <summary>
    /// Set up the auth manager.
    /// </summary>
    public static void Init()
    {
        // Both LoadAuthConfig and SaveConfig use this path, so it has to be set before either of
        // them runs.
        AUTH_CONFIG_FILE = UnityEngine.Application.persistentDataPath + "/" + AUTH_CONFIG;
        LoadAuthConfig();
        // Validation is requested only after the config has been loaded or reset.
        GameOperations.RequestGameValidation();
    }

    public static void StartPlayerAuthentication()
    {
        // The session is checked first, so a saved session goes to instance registration whatever
        // the device GUID holds.
        if (AuthConfig.SessionGuid != Guid.Empty)
        {
            //In this case we have a pre-existing session, and do not need to validate the DeviceGuid/AccoundGuid again.
            //Go straight to an Instance Registration
            Game.TransitionGameState(GameRunningState.InstanceRegistration);
        }
        else if (AuthConfig.DeviceGuid == Guid.Empty)
        {
            //This is our first time launching the game. We need to get a DeviceGuid.
            Game.TransitionGameState(GameRunningState.DeviceRegistration);
        }
        else
        {
            //In this case we have a device, but no accountGuid. Attempt to authenticate with device credentials.
            Game.TransitionGameState(GameRunningState.LoginScreen);
        }
    }

    public static void SetAuthSessionInfo(AuthSessionResponseModel authData)
    {
        AuthConfig.DeviceGuid = authData.DeviceGuid;
        AuthConfig.AccountGuid = authData.AccountGuid;
        AuthConfig.SessionGuid = authData.SessionGuid;
        AuthConfig.IsRegistered = authData.IsRegistered;
        AuthConfig.DisplayName = authData.DisplayName;
        AuthConfig.AccountEmail = authData.AccountEmail;
        AuthConfig.AccountID = authData.AccountID;
        AuthConfig.IsTempPassword = authData.IsTempPassword;
        AuthConfig.Role = authData.Role;

        // Writes to disk at once so that the next LoadAuthConfig reads back the same session.
        SaveConfig();
    }
    /// <summary>
    /// Save the authinfo
    /// </summary>
    public static void SaveConfig()
    {

        // A failed serialize or write is logged and not rethrown, so the config in memory stays as
        // it was.
        try
        {
            var bytes = OpSerializer<AuthClientConfigModel>.Serialize(AuthConfig);
            File.WriteAllBytes(AUTH_CONFIG_FILE, bytes);
        }
        catch (Exception e)
        {
            DisplayUtils.LogException(e);
        }
    }

    /// <summary>
    /// Load the auth config from disk
    /// </summary>
    /// <returns></returns>
    static bool LoadAuthConfig()
    {
        try
        {
            // Returns true only when an existing file is read and deserialized. A missing file
            // produces a blank config that is saved, and the method returns false.
            if (File.Exists(AUTH_CONFIG_FILE))
            {
                byte[] protoBuffBytes = File.ReadAllBytes(AUTH_CONFIG_FILE);
                AuthConfig = OpSerializer<AuthClientConfigModel>.Deserialize(protoBuffBytes);
                return true;
            }
            else
            {
                AuthConfig = new AuthClientConfigModel();
                SaveConfig();
            }
        }
        catch
        {
            //Wipe bad data if we couldn't load.
            AuthConfig = new AuthClientConfigModel();
            // Any exception from reading or deserializing ends up here, and the blank config then
            // overwrites the bad file.
            SaveConfig();
        }
        return false; 
    }

    public static void ClearAuthData(bool clearDevice = false)
    {
        Guid devGuid = Guid.Empty;
        // With the default argument, a known device GUID is kept. For example, after WipeAuthData
        // StartPlayerAuthentication goes to the login screen, while after WipeDevData it goes to
        // device registration. All other fields take the model's defaults.
        if (!clearDevice && AuthConfig != null && AuthConfig.DeviceGuid != Guid.Empty)
        {
            devGuid = AuthConfig.DeviceGuid;
        }
        AuthConfig = new AuthClientConfigModel()
        {
            AccountGuid = Guid.Empty,
            DeviceGuid = devGuid
        };
        SaveConfig();
    }

    public static void WipeDevData()
    {
        ClearAuthData(true);
    }

    public static void WipeAuthData()
    {
        ClearAuthData();
    }

    public static void AuthenticateUser(string Username, string Password)
    {
        // Only forwards the request; this class stores nothing until SetAuthSessionInfo is called
        // with a response.
        GameOperations.RequestAuthenticateUser(Username, Password);
    }

    public static void RegisterUserAccount(string Email, string DisplayName, string Password)
    {
        GameOperations.RequestRegisterUser(Email, DisplayName, Password);
    }

    public static void AuthenticateSocialUser (SocialNetworkProviders provider)
    {
        GameOperations.RequestAuthenticateSocialUser (provider);
    }
}
