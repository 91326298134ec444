using System.Collections;
using Facebook;
using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

using ServerInfo = TorlaNex.MightAndMayhem.Client.Data.ServerInfo;

/// <summary>
/// Asks the web endpoint for server details and stores them in NetworkManager._serverInfo before
/// any game server connection.
/// </summary>
public class GameValidator
{
    public static bool Complete = false;

    /// <summary>
    /// PlayerPrefs key of a setting that, when present, replaces the default server-info URL.
    /// </summary>
    public const string ServerInfoUrlKey = "ServerInfoUrl";


    /// <summary>
    /// Coroutine; Complete stays false on failure, so anything waiting on it keeps waiting.
    /// </summary>
    public static IEnumerator StartGameValidation()
    {

        DisplayUtils.Log("Requesting Server Info...");

        // create a form with the arguments we expect for a game validation request
        WWWForm form = new WWWForm();
        form.AddField("ag", AuthManager.ApplicationGuid.ToString() );
        form.AddField("pi", (int)Game.DeviceTypeID);
        // since we have no way to ascertain the version of the installed game prior to connecting to the validator, we fetch it from
        // the manifest file that ships with the build
        form.AddField("av", ManagerInit.GameVersionCode);

        // the target server type
        form.AddField("st", (int)NetworkManager._serverType);

        // Posting a WWWForm makes this a POST; yielding the WWW suspends the coroutine until the
        // response or error arrives.
        WWW web = new WWW(PlayerPrefs.GetString(ServerInfoUrlKey, "http://gamedata.example/default.aspx"), form);
        yield return web;

        if (Validate(web)) {
            
            Complete = true;
        } else {
            Debug.LogError( "Unable to Validate client. Invalid number of parameters." );
        }
    }

    public static bool Validate(WWW webClient) {


        // An empty error string is treated the same as no error.
        if (webClient.error != null && webClient.error != string.Empty) {
            SystemLogger.LogError(webClient.error, string.Empty);
            return false;
        }

        DisplayUtils.Log(string.Format("Server Info Received [{0}]", webClient.text));

        // The response body is parsed as-is; this method returns true without checking what
        // ServerInfo made of it.
        NetworkManager._serverInfo = new ServerInfo(webClient.text);

        return true;
    }


}
