/*
 * Runs an in-game developer console. A typed line goes to SubmitCommand, which lowercases the
 * first space-separated word and looks it up in a table of Command entries. It then hands the rest
 * of the line, leading space included, to that entry's handler. The table lives on a lazily
 * created singleton, ins: the constructor and the three Init_ methods fill it, and AddCommand lets
 * other code register more. Handlers log and show alerts, adjust the live battle through
 * BattleManager.Instance and its CharacterManagers, or work on account, alliance, mission and
 * device data. They do so by editing local Account state, sending GameOperations server requests,
 * or both, and many close the console afterwards with iConsole.HideConsole.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client;
using Facebook.MiniJSON;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System.Threading;
using TorlaNex.Authentication.Client.Models;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

/// <summary>
/// Holds the command table and the built-in handlers. Every handler takes the raw argument string
/// so it fits the Action&lt;string&gt; that Command is built from.
/// </summary>
public class Console 
{
	/// <summary>
	/// Backing field for ins. It is public, so code can read or replace it directly; when it is
	/// null, the next read of ins builds a new console with a freshly filled table.
	/// </summary>
	public static Console _singleton;
	/// <summary>
	/// Maps command words to their description and handler. Keys must be lowercase to be reachable,
	/// because SubmitCommand lowercases the typed word before the lookup. Dictionary.Add throws on
	/// a duplicate key, so each name can be registered only once across the constructor, the Init_
	/// methods and AddCommand.
	/// </summary>
	private Dictionary<string, Command> _commands = new Dictionary<string, Command>();
	
	/// <summary>
	/// Cached once when the console is built. Win, KillTarget, SubtractHealth, BarelyAlive,
	/// Forfeit and SetStartingAP refresh it before use.
	/// </summary>
	private BattleManager bm;

	/// <summary>
	/// Next id given to a simulated chat message. It starts at 1 and grows by one per
	/// simulatechatmessage call, so the first three simulated messages get ids 1, 2 and 3.
	/// </summary>
	private int sim_msg_id = 1;
	/// <summary>
	/// Registers the basic log and alert commands, then the three Init_ groups. If any of these
	/// calls adds a key that is already present, the constructor throws, and so does the first read
	/// of ins.
	/// </summary>
	public Console()
	{
		// Commands
		_commands.Add ("listcommands", new Command ("Displays a list of all commands available with descriptions.", ListCommands));		
		_commands.Add ("log", new Command ("Logs a message to the console.\n     • <string> - The log message", Log));		
		_commands.Add ("logwarning", new Command ("Logs a Warning message to the console and displays it as an alert to the user.\n     • <string> - The warning message", LogWarning));		
		_commands.Add ("logerror", new Command ("Logs an Error message to the console.\n     • <string> - The error message", LogError));		
		_commands.Add ("clear", new Command ("Clears the Console of all logs.", Clear));	
		_commands.Add("showalert", new Command("Shows an Alert with the designated message.\n     • <string> - The alert message", ShowAlert));
		_commands.Add("showpushalert", new Command("Shows a Push Alert with the designated message.\n     • <string> - The alert message", ShowPushAlert));
		_commands.Add("registeralert", new Command("Shows a Push Alert with the designated message after a given duration (in seconds).\n     • <string> - The duration before the alert is shown (in seconds).\n     • <string> - The alert message", ShowPushAlertEvent));
		
		Init_Mitefen();
		Init_Minotro();
		// Init_Galvilin caches BattleManager.Instance into bm at this moment, which is the first
		// read of ins. Later battle handlers refresh bm themselves.
		Init_Galvilin();
	}

	/// <summary>
	/// Splits off the command word and forwards the remainder. Example: "AddGold 500" gives cmd
	/// "addgold", and the handler receives " 500" with its leading space.
	/// </summary>
	public static void SubmitCommand( string command )
	{
		// An empty line is rejected with an error log before any lookup.
		if ( command.Length <= 0 ) 
		{
			DisplayUtils.LogError("Console.SubmitCommand : No command entered.");
			return;
		}

		string[] cmdSplit = command.Split(new char[]{' '});
		// Only the command word is lowercased. Arguments keep their case, which matters for
		// showmenu and simchest.
		string cmd = cmdSplit[0].ToLower();

		// Unknown words only log a warning and point the user at listcommands.
		if ( !ins._commands.ContainsKey( cmd ) )
		{
			DisplayUtils.LogWarning("Console.SubmitCommand : Invalid Command [" + cmd + "] No such command exists. Try typing ListCommands to get a List of all available commands and their descriptions." );
			return;
		}
		
		// Substring(cmd.Length) keeps the separating space. "subtracthealth 2 15" passes " 2 15",
		// which splits into "", "2" and "15", so handlers that Split read their values from index
		// 1 onward. Convert.ToInt32 and int.TryParse accept the leading space.
		if ( cmdSplit.Length > 1 )
		{
			ins._commands[cmd]._Action( command.Substring( cmd.Length ) );
		}
		else
		{
			// A bare command passes string.Empty. Convert.ToInt32 throws FormatException on an
			// empty string, so numeric commands typed with no value throw instead of reaching
			// their own error log.
			ins._commands[cmd]._Action( string.Empty );
		}
	}

	/// <summary>
	/// Command to list all available commands and their descriptions.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void ListCommands( string msg )
	{
		string s = "\n\n***********************************************************************************************\n\n";
		s += "List of all available Console Commands and descriptions:\n\n";
		
		foreach ( KeyValuePair<string, Command> kvp in _commands )
		{
			s += "[[FFFF99]" + kvp.Key + "[FFFFFF]] : " + kvp.Value.Description + "\n\n";
		}
		s += "\n***********************************************************************************************\n";
		
		DisplayUtils.Log (s);
	}
	
	/// <summary>
	/// Command to list all characters by name and id.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void ListCharacters( string msg )
	{
		string s = "\n\n***********************************************************************************************\n\n";
		s += "List of all Characters by name and id:\n\n";
		
		foreach ( Character c in GameMetadata.Characters.Values )
		{
			s += "[" + c.CharacterID + "] " + c.GetName(1) + "\n";
		}
		s += "\n***********************************************************************************************\n";
		
		DisplayUtils.Log (s);
	}

	/// <summary>
	/// Logs the specified msg to the ingame DisplayUtils log.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void Log( string msg )
	{
		DisplayUtils.Log ( msg );
	}

	/// <summary>
	/// Logs the specified msg to the ingame DisplayUtils log and displays it as a warning alert to the user.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void LogWarning( string msg )
	{
		DisplayUtils.LogAlert ( msg );
	}
	

	/// <summary>
	/// Logs the specified msg to the ingame DisplayUtils log.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void LogError( string msg )
	{
		DisplayUtils.LogError ( msg );
	}
	

	/// <summary>
	/// Clears the ingame DisplayUtils log
	/// </summary>
	/// <param name="msg">Message.</param>
	private void Clear( string msg )
	{
		DisplayUtils.ClearLog ();
	}

	/// <summary>
	/// Shows the alert with the specified msg.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void ShowAlert( string msg )
	{
		DisplayUtils.LogAlert ( msg );
		iConsole.HideConsole ();
	}

	/// <summary>
	/// Shows the push alert with the specified msg.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void ShowPushAlert( string msg )
	{
		DisplayUtils.LogPushAlert ( msg );
		iConsole.HideConsole ();
	}

	/// <summary>
	/// Shows the push alert with the sepcified msg after a given duration.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void ShowPushAlertEvent( string msg )
	{
		// Strips the single space that SubmitCommand leaves, so that the duration is token 0.
		if ( msg.Length > 0 && msg[0] == ' ' )
		{
			msg = msg.Substring (1, msg.Length - 1 );
		}

		string[] cmdSplit = msg.Split(new char[]{' '});
		// With fewer than two tokens, for example a duration and no text, it returns silently with
		// no log.
		if ( cmdSplit.Length < 2 )
		{
			return;
		}

		// float.Parse uses the current culture and throws on a non-numeric duration.
		float duration = float.Parse(cmdSplit[0]);
		string alert = string.Empty;
		// Rebuilds the alert text from every token after the duration, adding one space after each
		// word.
		for ( int i = 1; i < cmdSplit.Length; i++ )
		{
			alert += cmdSplit[i] + " ";
		}

		AlertManager.RegisterEvent( duration, alert );

		DisplayUtils.Log ("Registered Push Alert Event to trigger in " + duration.ToString() + " seconds.");
	}

	/// <summary>
	/// Creates the console on first read. The setter swaps in another instance, whose table then
	/// serves SubmitCommand and AddCommand.
	/// </summary>
	public static Console ins
	{
		get 
		{
			if ( _singleton == null )
				_singleton = new Console ();
			return _singleton;
		}
		
		set { _singleton = value; } 
	}
	

	// -------------------------------------------------- //
	// PUBLIC METHODS
	// -------------------------------------------------- //

	public static void AddCommand( string cmd, Command command )
	{
		ins._commands.Add( cmd, command );
	}

	public static void AddCommand( string cmd, string desc, Action<string> action )
	{
		ins._commands.Add (cmd, new Command ( desc, action ));
	}

	/// <summary>
	/// Registers the battle commands and caches the current BattleManager.Instance in bm.
	/// </summary>
	public void Init_Galvilin()
	{
		bm = BattleManager.Instance;
		
		_commands.Add ("forfeit", new Command ("Forfeits the game", Forfeit));
		_commands.Add ("setapperround", new Command ("Sets the AP per round for the character", SetAPPerRound));
		_commands.Add ("setstartingap", new Command ("Sets the Starting AP for the character", SetStartingAP));
		_commands.Add ("win", new Command ("KOs all the opponents", Win));
		_commands.Add ("killtarget", new Command ("KOs target opponent", KillTarget));
		_commands.Add ("subtracthealth", new Command ("Subtracts health from target", SubtractHealth));
		_commands.Add ("barelyalive", new Command ("Makes the character have 1 health", BarelyAlive));
		_commands.Add ("setcurrentmission", new Command ("Sets the current mission", SetCurrentMission));
		_commands.Add ("nochance", new Command ("Toggles the randomness of hits", NoChance));
		_commands.Add ("resettutorial", new Command ("Rests tutorial flags", ResetTutorial));
	}
	
	/// <summary>
	/// Finds every CharacterManager whose CachedAccount.ID matches the player account in
	/// CachedBattleData and sets its Defense to 0 directly. Unlike Win, it queues no health change
	/// through ChangeHealth. The argument is ignored.
	/// </summary>
	private void Forfeit(string tmp)
	{
		bm = BattleManager.Instance;
		
		foreach( CharacterManager cm in bm.CharacterManagers )
		{
			if( cm.CachedAccount.ID == BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).ID )
			{
			cm.Defense = 0;
				}
			}

		iConsole.HideConsole ();
		DisplayUtils.Log("Forfeit Called.");
	}
	
	private void SetAPPerRound(string tmp)
	{
		// Convert.ToInt32 throws on text that is not an integer, so a bad value never reaches the
		// range check.
		int val = System.Convert.ToInt32(tmp);
		
		// Only values of 1 or more are accepted.
		if( val <= 0 )
		{
			DisplayUtils.LogError("COMMAND[SetAPPerRound] : Invalid parameter [" + tmp + "]. Requires an <int> greater than 0.");
			return;
		}
		
		BattleManager.Instance.APPerRound = val;
		
		iConsole.HideConsole ();
		DisplayUtils.Log("APPerRound Set to [" + BattleManager.Instance.APPerRound + "]");
	}
	
	private void SetStartingAP(string tmp)
	{
		bm = BattleManager.Instance;
		
		// Parses the value before the range check, so non-numeric input throws here.
		int val = System.Convert.ToInt32(tmp);
		
		// Zero is allowed here, unlike APPerRound; only negative values are rejected.
		if( val < 0 )
		{
			DisplayUtils.LogError("COMMAND[SetStartingAP] : Invalid parameter [" + tmp + "]. Requires an <int> greater than -1.");
			return;
		}
		
		bm.StartingAP = val;
		
		iConsole.HideConsole ();
		DisplayUtils.Log("StartingAP Set to [" + bm.StartingAP + "]");
	}
	
	/// <summary>
	/// Takes every CharacterManager on the opponent's account to zero by removing its whole
	/// Defense. For example, Defense 35 queues a change of -35 and leaves Defense at 0.
	/// </summary>
	private void Win(string tmp)
	{
		bm = BattleManager.Instance;
		
		foreach( CharacterManager cm in bm.CharacterManagers )
		{
			if( cm.CachedAccount.ID == BattleDataExtensions.GetOpponentAccount(bm.CachedBattleData).ID )
			{
				ChangeHealth( cm, cm.Defense );
				}
			}
		
		iConsole.HideConsole ();
		DisplayUtils.Log("Win Called");
	}
	
	/// <summary>
	/// KOs the manager at the given index into bm.CharacterManagers by removing its whole Defense,
	/// in the same way Win does.
	/// </summary>
	private void KillTarget(string tmp)
	{
		bm = BattleManager.Instance;
		
		int targetIndex = System.Convert.ToInt32(tmp);
		
		// The index is logged before validation, so rejected indexes also appear in the log.
		DisplayUtils.Log ("KillingTarget [" + targetIndex + "]");
		
		// Valid indexes run from 0 to Count - 1. With four managers, 0 to 3 are accepted.
		if( targetIndex < 0 || targetIndex > bm.CharacterManagers.Count - 1 )
		{
			DisplayUtils.LogError("COMMAND[KillTarget] : Invalid parameter [" + tmp + "]. Parameter needs to be an <int> greater than -1 and less than the number of current players.");
			return;
		}
		
		CharacterManager cm = bm.CharacterManagers[targetIndex];
		ChangeHealth( cm, cm.Defense );
		}
	
	/// <summary>
	/// Removes a chosen amount from one manager. "subtracthealth 2 15" arrives as " 2 15", so
	/// parms[1] is the target index 2 and parms[2] is the amount 15.
	/// </summary>
	private void SubtractHealth(string tmp)
	{
		bm = BattleManager.Instance;
		
		string[] parms = tmp.Split(new char[]{' '});
		// Both values are parsed before the index check, so a missing or non-numeric token throws
		// instead of logging.
		int amount = System.Convert.ToInt32(parms[2]);
		int targetIndex = System.Convert.ToInt32(parms[1]);
		
		if( targetIndex < 0 || targetIndex > bm.CharacterManagers.Count - 1 )
		{
			DisplayUtils.LogError("COMMAND[KillTarget] : Invalid parameter [" + tmp + "]. Parameter needs to be an <int> greater than -1 and less than the number of current players.");
			return;
		}
		
		CharacterManager cm = bm.CharacterManagers[targetIndex];
		ChangeHealth( cm, amount );
		
		}
	
	/// <summary>
	/// Removes Defense - 1, which leaves exactly 1. Defense 40 loses 39, and Defense 12.5 loses
	/// 11.5.
	/// </summary>
	private void BarelyAlive(string tmp)
	{
		bm = BattleManager.Instance;
		
		int targetIndex = System.Convert.ToInt32(tmp);
		
		if( targetIndex < 0 || targetIndex > bm.CharacterManagers.Count - 1 )
		{
			DisplayUtils.LogError("COMMAND[BarelyAlive] : Invalid parameter [" + tmp + "]. Parameter needs to be an <int> greater than -1 and less than the number of current players.");
			return;
		}
		
		CharacterManager cm = bm.CharacterManagers[targetIndex];
		ChangeHealth( cm, cm.Defense - 1 );
	}
	
	/// <summary>
	/// targetHealth is the amount removed, not the resulting health. The change is queued through
	/// QueueHealthChange with src as both source and target, and Defense is lowered immediately so
	/// the value is current before the queue runs.
	/// </summary>
	private void ChangeHealth(CharacterManager src, float targetHealth)
	{
		// Uses the first entry of ActiveAbilities as the ability for the queued change, so the
		// manager needs at least one active ability.
		src.QueueHealthChange(src, src.ActiveAbilities[0], -targetHealth, false);
		src.Defense -= targetHealth;

		// Only when that ability's arrayPos list has entries is the last one passed to
		// FindHealthChange, with an empty string as its second argument.
		if (src.ActiveAbilities[0].arrayPos.Count > 0) {
			int arrayPos = src.ActiveAbilities[0].arrayPos[src.ActiveAbilities[0].arrayPos.Count() - 1];
			BattleManager.FindHealthChange(arrayPos, string.Empty);
		}

		
		iConsole.HideConsole ();
		DisplayUtils.Log("Target Health [" + targetHealth + "]");
	}
	
	private void SetCurrentMission(string tmp)
	{
		// Non-numeric input throws here. Values of 0 or below are rejected by the check that
		// follows.
		int val = System.Convert.ToInt32(tmp);
		
		if( val <= 0 )
		{
			DisplayUtils.LogError("COMMAND[SetCurrentMission] : Invalid parameter [" + tmp + "]. Parameter needs to be an <int> greater than 0.");
			return;
		}
		
		// Stores the mission in Account.CurrentMission, which ShowDeviceInfo later reads back.
		Account.CurrentMission = val;
		
		iConsole.HideConsole ();
		DisplayUtils.Log("SetCurrentMission [" + Account.CurrentMission + "]");
	}
	
	private void NoChance(string tmp)
	{
		// Flips the static flag on each call, so calling it twice restores the previous setting.
		BattleManager.NoChance = !BattleManager.NoChance;
		
		iConsole.HideConsole ();
		DisplayUtils.Log("No Chance set to [" + BattleManager.NoChance + "]");
	}
	
	private void ResetTutorial(string tmp)
	{
		TutorialManager.ResetToBeginning();
	}

	#region Minotro_Commands

	/// <summary>
	/// Registers the authentication, data-reset, mission, PvP, network and Facebook commands.
	/// </summary>
	public void Init_Minotro()
	{
		_commands.Add ("showauth", new Command ("Displays the current state of the authentication manager", ShowAuth));		
		_commands.Add ("cleardevice", new Command ("Clears all authentication data and device identification from the current device", ClearDevData));		
		_commands.Add ("showchar", new Command ("Displays information about the specified account character", ShowCharacter));	
		_commands.Add ("sendchest", new Command ("Sends a treasure chest object from the server", SendTreasureChest));		
		_commands.Add ("resetdaily", new Command ("Resets the daily check to award a new reward on the next login", ResetDailyReward));		
		_commands.Add ("clearaccount", new Command ("Resets the current account back to its starting defaults", ResetAccountData));		
		_commands.Add ("cleardatacache", new Command ("Deletes all existing bundles from the data cache.", ClearDataCache));		
		_commands.Add ("startmission", new Command ("Starts a specific mission (MissionID Difficulty Char1 Char2 Char3)", StartMission));		
		_commands.Add ("endallbattles", new Command ("Instructs the server to terminate and reset the PvP subsystem - DO NOT USE UNLESS YOU KNOW YOU NEED TO", EndAllBattles));		
		_commands.Add ("netclose", new Command ("Force the network connection to the server to be closed", CloseNetConnection));		
		_commands.Add ("fblogout", new Command ("Log out of Facebook", FBLogout));		
		_commands.Add ("fbinfo", new Command ("Display information about the current Facebook session", FBInfo));		
	}

	/// <summary>
	/// Logs one formatted block of eight AuthManager values, showing IsRegistered as Yes or No.
	/// </summary>
	private static void ShowAuth( string msg )
	{
		DisplayUtils.Log(string.Format("Authentication Client Info: \nAccount Guid: {0}\nDevice Guid: {1}\nSession Guid: {2}\nDisplay Name: {3}" +
		                               "\nIs registered: {4}\nApplication Guid: {5}\nAccount ID: {6}\nAccount Email: {7}\n",
		                               AuthManager.accountGuid.ToString(),
		                               AuthManager.deviceGuid.ToString(),
		                               AuthManager.authSessionGuid.ToString(),
		                               AuthManager.displayName,
		                               AuthManager.IsRegistered ? "Yes" : "No",
                                       AuthManager.ApplicationGuid.ToString(),
                                       AuthManager.accountID,
        		                       AuthManager.accountEmail));
	}
	
	/// <summary>
	/// Clears Unity's cache through Caching.CleanCache, then shows the iWait overlay asking for a
	/// restart and hides the console.
	/// </summary>
	public static void ClearDataCache( string msg )
	{
		Caching.CleanCache();
		DisplayUtils.LogWarning("Data Cache Cleared.");
		
		iWait.Show("Data Cache Cleared. Please restart the game.");
		iConsole.HideConsole();
	}
	
	/// <summary>
	/// Runs in this order: wipe device data through AuthManager, delete and save every PlayerPrefs
	/// key, clean the Unity cache, log out of Facebook if logged in, then show the restart overlay.
	/// </summary>
	public static void ClearDevData( string msg )
	{
		string lastMenu = PlayerPrefs.GetString("LastMenu", "MainMenu");
		
		AuthManager.WipeDevData();
		PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
		
		Caching.CleanCache();
		
		if ( FB.IsLoggedIn ) FB.Logout ();
		
		DisplayUtils.LogWarning("Authentication and device data has been cleared. Please restart the game.");
		
		iWait.Show("Authentication and device data has been cleared. Please restart the game.");
		iConsole.HideConsole();
	}
	
	public static void ShowCharacter( string msg )
	{
		// int.TryParse accepts the leading space from SubmitCommand. The details are shown only
		// when the id parses and the account owns that character; otherwise the usage line is
		// logged.
		if (int.TryParse(msg, out int charID)
			&& Account.Characters.ContainsKey(charID)) {
			// Static details come from GameMetadata, while level and current evolution come from
			// the account's CharacterData.
			Character chrInfo = GameMetadata.Characters[charID];
            CharacterData charData = Account.Characters[charID];
            Evolution charEvoData = charData.GetEvolution();

			StringBuilder msgInfo = new StringBuilder();
			msgInfo.AppendFormat("\nCharacter ID {0} - {1} lvl {2} evo {3}\n", charID,
				charEvoData.Name, charData.Level, charData.Evolution);

			msgInfo.AppendLine("Evolutions:");
			// Lists every evolution of the metadata character, not just the current one, each
			// followed by its AbilityIDs separated by spaces.
			foreach (Evolution e in chrInfo.Evolutions.Values) {
				msgInfo.AppendFormat("  {0} - {1}\n", e.ID, e.Name);
				msgInfo.Append("    AbilityIDs: ");
				foreach (int i in e.AbilityIDs)
					msgInfo.Append(i.ToString() + " ");
				msgInfo.AppendLine();
			}

			// Looks up the character's asset bundle through AssetManager and appends its id and
			// filename.
			GameAssetInfo assetInfo = AssetManager.GetBundleInfo(chrInfo.AssetBundleID);
			msgInfo.AppendFormat("AssetBundleID: {0}, Filename {1}\n", chrInfo.AssetBundleID, assetInfo.Filename);

			DisplayUtils.Log(msgInfo.ToString());
		}
		else
			DisplayUtils.LogError("Usage:  ShowCharacter <CharId> - where CharId is the numeric ID for an account character");
	}
	
	public static void ShowEvolution( string msg )
	{
	}
	
	public static void ShowAbility( string msg )
	{
	}

	/// <summary>
	/// Requests a server chest. "sendchest large 7" asks for a Large chest of level 7. The type
	/// defaults to Medium and the level to 1.
	/// </summary>
	public static void SendTreasureChest( string msg )
	{
		// Trim drops the separator space, so parms[0] is the type rather than an empty token.
		string[] parms = msg.Trim().Split(' ');
		int level = 1;
		ChestTypes type = ChestTypes.Medium;
		
		// More than two tokens is rejected with the usage text.
		if (parms.Length > 2) {
			DisplayUtils.LogError("Usage: sendchest [type [level]]\nWhere \"type\" is one of: locked,large,medium,normal,small");
			return;
		}

		if (parms.Length > 0) {
			// The type is lowercased, so it matches in any case. "medium" and "normal" both give
			// Medium, and an unknown word logs the allowed list and stops.
			switch (parms[0].ToLower()) {
				case "locked":
                    type = ChestTypes.Locked;
					break;
				case "boss":
                    type = ChestTypes.Boss;
					break;
				case "large":
					type = ChestTypes.Large;
					break;
				case "medium":
				case "normal":
					type = ChestTypes.Medium;
					break;
				case "small":
					type = ChestTypes.Small;
					break;
				default:
					DisplayUtils.LogError("The specified chest type is unknown. Please use one of: locked, boss, large, medium, normal, small");
					return;
			}
		}

		// A non-numeric level falls back to 1; the reset is needed because TryParse writes 0 when
		// it fails.
		if (parms.Length > 1 && !int.TryParse(parms[1], out level))
			level = 1;

		DisplayUtils.Log(String.Format("Requesting a {0} chest of level {1}", type.ToString(), level));
		GameOperations.HackSendTreasureChest(type, level);
	}

	/// <summary>
	/// Needs exactly five numbers. "startmission 12 2 101 102 103" requests mission 12 at
	/// difficulty 2 with characters 101, 102 and 103.
	/// </summary>
	public static void StartMission( string msg )
	{
		// Expected Format: "mid difficulty a b c"
		string[] parms = msg.Trim().Split(' ');
		// Any other token count is rejected, and the count is reported in the error.
		if (parms.Length != 5) {
			DisplayUtils.LogError("Usage: startmission MissionID Difficulty CharID1 CharID2 CharID3 (incorrect param count: " + parms.Length + ")");
			return;
		}
		
		// A parse failure in any token is caught. The exception is logged with the usage text, and
		// no request is sent.
		try {
			List<int> ids = new List<int>();
			ids.Add(int.Parse(parms[2]));
			ids.Add(int.Parse(parms[3]));
			ids.Add(int.Parse(parms[4]));
			
			GameOperations.HackStartMission(int.Parse(parms[0]), int.Parse(parms[1]), ids);
		} catch (Exception e) {
			DisplayUtils.LogException(e);
			DisplayUtils.LogError("Usage: startmission MissionID Difficulty CharID1 CharID2 CharID3");
		}
	}
	
	/// <summary>
	/// Wipes and saves local PlayerPrefs first, then asks the server to reset the account, then
	/// shows the restart overlay.
	/// </summary>
	public void ResetAccountData( string msg )
	{
		string lastMenu = PlayerPrefs.GetString("LastMenu", "MainMenu");
		
		PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
		
		GameOperations.HackResetAcountData();
		
		DisplayUtils.LogWarning("Account reset request sent to the server. Please close and reload the game.");
		
		iWait.Show("Account Data Reset. Please close and restart the game.");
		iConsole.HideConsole();
	}
	
	public void EndAllBattles( string msg )
	{
		GameOperations.HackEndAllBattles ();
		DisplayUtils.LogWarning ("A request has been sent to the server to reset the PvP subsystem.");
	}
	
	/// <summary>
	/// Asks the server to reset the daily reward timer and also empties the local
	/// CompletedDialogues collection.
	/// </summary>
	public void ResetDailyReward( string msg )
	{
		GameOperations.HackResetDailyReward ();
		Account.account.CompletedDialogues.Clear ();
		DisplayUtils.LogWarning ("A request has been sent to the server to reset the daily reward timer.");
	}

	public void CloseNetConnection( string msg )
	{
		// Closes the connection through NetworkManager.ins with a fixed reason text.
		NetworkManager.ins.ForceDisconnect( "Connection was forcibly closed by Client." );
	}

	/// <summary>
	/// Logs out only when a Facebook session exists; otherwise it warns.
	/// </summary>
	public void FBLogout( string msg )
	{
		if ( FB.IsLoggedIn ) FB.Logout ();
		else DisplayUtils.LogWarning ("You are not currently logged into Facebook");
	}

	/// <summary>
	/// Logs the user id, access token and expiry of the current session; without a session it
	/// warns.
	/// </summary>
	public void FBInfo( string msg )
	{
		if ( FB.IsLoggedIn )
		{
			DisplayUtils.Log ( string.Format("Facebook info \nFacebook ID: {0}\nFacebook Token: {1}\nFacebook Token Expiration: {2}\n",
			                                 FB.UserId,
			                                 FB.AccessToken,
			                                 FB.AccessTokenExpiresAt) );
		}
		else DisplayUtils.LogWarning ("You are not currently logged into Facebook");
	}


	#endregion

	#region Mitefen_Commands

	/// <summary>
	/// Registers the account, inventory, simulation, alliance and diagnostic commands.
	/// </summary>
	public void Init_Mitefen()
	{
		// Commands
		_commands.Add ("settrophies", new Command ("Sets the number of Trophies to the users Account.\n     • <int> - Number of Trophies", SetTrophies));		
		_commands.Add ("addgold", new Command ("Adds a defined number of Gold to the users Account.\n     • <int> - Number of Gold to add", AddGold));		
		_commands.Add ("addorbs", new Command ("Adds a defined number of Orbs to the users Account.\n     • <int> - Number of Orbs to add", AddOrbs));		
		_commands.Add ("addgems", new Command ("Adds a defined number of Gems to the users Account.\n     • <int> - Number of Gems to add", AddGems));		
		_commands.Add ("adddust", new Command ("Adds a defined number of Dust to the users Account.\n     • <int> - Number of Dust to add", AddDust));		
		_commands.Add ("addtokens", new Command ("Adds a defined number of Tokens to the users Account.\n     • <int> - Number of Tokens to add", AddTokens));		
		_commands.Add ("addcharacter", new Command ("Adds a new Character to the users Barracks of the defined ID if the user has space.\n     • <int> - The ID of the Character to add.", AddCharacter));		
		_commands.Add ("addallcharacters", new Command ("Adds one of each playable Character to the users Barracks.", AddAllCharacters));		
		_commands.Add ("listcharacters", new Command ("Lists all Characters by name and Id.", ListCharacters));		
		_commands.Add ("additem", new Command ("Adds the specified Item to the users Account.", AddItem));		
		_commands.Add ("addallitems", new Command ("Adds all available Items to the users Account.", AddAllItems));		
		_commands.Add ("listitems", new Command ("Lists all Items by name and Id.", ListItems));		
		_commands.Add ("addbattleboost", new Command ("Adds the specified Battle Boost to the users Account.", AddBattleBoost));		
		_commands.Add ("addallbattleboosts", new Command ("Adds all available Battle Boosts to the users Account.", AddAllBattleBoosts));		
		_commands.Add ("listbattleboosts", new Command ("Lists all Battle Boosts by name and Id.", ListBattleBoosts));		
		_commands.Add ("addbattleflag", new Command ("Adds the specified Battle Flag to the users Account.", AddBattleFlag));		
		_commands.Add ("addallbattleflags", new Command ("Adds all available Battle Flags to the users Account.", AddAllBattleFlags));		
		_commands.Add ("listbattleflags", new Command ("Lists all Battle Flags by name and Id.", ListBattleFlags));		
		_commands.Add ("debugmissions", new Command ("Unlocks all Missions on the client only.", DebugMissions));		
		_commands.Add ("debugbarracks", new Command ("Enables buttons in the barracks which supplement boosting and progression.", DebugBarracks));		
		_commands.Add ("disabletutorials", new Command ("Disables all tutorial popups.", DisableTutorials));		
		_commands.Add ("simulatechatmessage", new Command ("Simulates a chat message received from the server.", SimulateLocalChatMessage));		
		_commands.Add ("simulateprivatemessage", new Command ("Simulates a private message received from the server.", SimulatePrivateMessage));		
		_commands.Add ("simchest", new Command ("Simulates receiving a reward chest.\n     • <string> - The type of chest (Locked, Large, Medium, Small)", SimulateChest));		
		_commands.Add ("simtutorial", new Command ("Sets all account values to starting game values and initializes the Tutorial. Client Only.", SimTutorial));		
		_commands.Add ("setalllevels", new Command ("Sets the level of all characters in your barracks to the desired level.\n     • <int> - The desired level.", SetAllLevels));		
		_commands.Add ("logout", new Command ("Logs the current user out of the game and returns to the login screen.", Logout));		
		_commands.Add ("profiledump", new Command ("Dumps all profile data to the console.", ProfileDump));		
		_commands.Add ("showdialogue", new Command ("Plays the specified dialogue sequence.", ShowDialogue));		
		_commands.Add ("systeminfo", new Command ("Shows detailed information about the current device.", ShowDeviceInfo));
		_commands.Add ("sandbox", new Command ("Loads a sandbox menu for generating custom battle scenarios.", LoadSandboxMenu));
		_commands.Add ("unlocknextmission", new Command ("Simulates unlocking the next mission on the client.", UnlockNextMission));
		_commands.Add ("encodefriend", new Command ("Converts an AccountRefId into a friend Code.", EncodeFriend));
		_commands.Add ("decodefriend", new Command ("Converts a friend Code into an AccountRefId.", DecodeFriend));
		_commands.Add ("calctrophies", new Command ("Calculates the Trophy Adjustments for a Winner and Loser with the given number of trophies.\n     • <int> - Winner Trophy count\n     • <int> - Loser Trophy count", SimulateTrophyCalc));
		_commands.Add ("characterselect", new Command ("Shows the starting character selection menu.", CharacterSelect));
		_commands.Add ("debugtime", new Command ("Logs the local Utc time and the server Utc time on the client and on the server.", DebugTime));
		_commands.Add ("enterdraft", new Command ("Enters the Elite Tournament Menu.", EnterDraft));
		_commands.Add ("resetdraft", new Command ("Resets the Elite Tournament.", ResetDraft));
		_commands.Add ("submiterrorlog", new Command ("Submits a fake error log to the server.", SubmitErrorLog));
		_commands.Add ("showmenu", new Command ("Displays the specified menu.\n     • <string> - The menu to display. (Case sensitive)", ShowMenu));
		_commands.Add ("createalliance", new Command ("Requests the server create a new alliance with the specified name and the users account as the alliance leader.\n     • <string> - The name of the new alliance.", CreateAlliance));
		_commands.Add ("joinalliancebyid", new Command ("Requests the server add the user's acount as a member of the specified alliance id.\n     • <int> - The alliance ID.", JoinAllianceById));
		_commands.Add ("leavealliance", new Command ("Requests the server remove the user from its alliance if possible and wipe all references to it on the account.", LeaveAlliance));
		_commands.Add ("disbandalliance", new Command ("Requests the server an disband an alliance if possible.\n     • <int> - The alliance ID.", DisbandAllianceById));
		_commands.Add ("disbandallalliances", new Command ("Requests the server an disband all existing alliances.", DisbandAllAlliances));
		_commands.Add ("listalliances", new Command ("Requests the server return a list of all alliances.", ListAlliances));
	}

    /// <summary>
    /// The name is passed exactly as received, including the separating space that SubmitCommand
    /// leaves.
    /// </summary>
    private void CreateAlliance( string msg )
    {
        GameOperations.HackCreateAlliance(msg);
    }

    /// <summary>
    /// Passes the argument through unchanged. An empty argument stays empty.
    /// </summary>
    private void ListAlliances( string msg )
	{
		string param1 = msg;
		if (msg.Length == 0)
			param1 = string.Empty;
		GameOperations.HackListAlliances(param1);
	}

	private void JoinAllianceByName( string msg)
	{
		GameOperations.HackJoinAllianceByName(msg);
	}

	/// <summary>
	/// Convert.ToInt32 accepts the leading space but throws on an empty or non-numeric id.
	/// </summary>
	private void JoinAllianceById( string msg )
	{
		int id = System.Convert.ToInt32(msg);
		GameOperations.HackJoinAllianceById(id);
	}

	/// <summary>
	/// Sends the leave request, then logs that the alliance data was cleared.
	/// </summary>
	private void LeaveAlliance( string msg )
	{
		GameOperations.HackLeaveAlliance();
		DisplayUtils.Log("Alliance data for account was cleared.");
	}

	/// <summary>
	/// Parses the alliance id the same way as JoinAllianceById and sends the disband request.
	/// </summary>
	private void DisbandAllianceById( string msg )
	{
		int id = System.Convert.ToInt32(msg);
		GameOperations.HackDisbandAllianceById(id);
	}

	private void DisbandAllAlliances( string msg )
	{
		GameOperations.HackDisbandAllAlliances();
	}

    /// <summary>
    /// Trim removes the separator space. The menu name otherwise keeps the case it was typed in,
    /// because SubmitCommand lowercases only the command word.
    /// </summary>
    private void ShowMenu(string msg)
    {
        iManager.DisplayUI(msg.Trim());
    }
	/// <summary>
	/// Builds a ClientErrorLogModel from the current account, application and device GUIDs, fixed
	/// message and stack trace text, and the current ServerTime, then sends it with LogClientError.
	/// </summary>
	private void SubmitErrorLog( string msg )
	{
		ClientErrorLogModel log = new ClientErrorLogModel();
		log.AccountGuid = Account.AccountGuid;
		log.ApplicationGuid = AuthManager.ApplicationGuid;
		log.DeviceGuid = AuthManager.deviceGuid;
		log.ErrorMessage = "Test Message";
		log.StackTrace = "Sample Stack Trace";
        log.TimeStamp = ServerTime.Now;

		DisplayUtils.Log ("Submitting Test Error Log to server.");
		GameOperations.LogClientError (log);
	}

	private void EnterDraft( string msg )
	{
		DraftBattleMenu.Show ();
	}
	
	/// <summary>
	/// Deletes each of the eight ETD_T profile items that exists, replaces the local
	/// EliteTournamentData with a new instance, then sends the reset request to the server.
	/// </summary>
	private void ResetDraft( string msg )
	{
		if ( Account.HasProfileItem("ETD_T1") ) Account.DeleteProfileItem("ETD_T1");
		if ( Account.HasProfileItem("ETD_T2") ) Account.DeleteProfileItem("ETD_T2");
		if ( Account.HasProfileItem("ETD_T3") ) Account.DeleteProfileItem("ETD_T3");
		if ( Account.HasProfileItem("ETD_T4") ) Account.DeleteProfileItem("ETD_T4");
		if ( Account.HasProfileItem("ETD_T5") ) Account.DeleteProfileItem("ETD_T5");
		if ( Account.HasProfileItem("ETD_T6") ) Account.DeleteProfileItem("ETD_T6");
		if ( Account.HasProfileItem("ETD_T7") ) Account.DeleteProfileItem("ETD_T7");
		if ( Account.HasProfileItem("ETD_T8") ) Account.DeleteProfileItem("ETD_T8");

		Account.account.EliteTournamentData = new EliteTournamentData ();

		GameOperations.HackResetDraft ();
	}

	/// <summary>
	/// Logs local and server time values, followed by world event data for
	/// GameMetadata.CurrentWorldEventId. The placeholders do not follow argument order: {14}, the
	/// event's team characters, is printed before {10} and {11}.
	/// </summary>
	private void DebugTime( string msg )
	{
		DisplayUtils.Log (string.Format ("Server Time Info:" +
		                                "\r\n\r\n        DateTime.UtcNow.Ticks: {0}" +
		                                "\r\n        ServerTime.Now.Ticks: {1}" +
		                                "\r\n\r\n        DateTime.UtcNow: {2}" +
		                                "\r\n        ServerTime.Now: {3}" +
		                                "\r\n\r\n        ServerTime.Offset: {4}" +
		                                "\r\n\r\nServer Event Info:" +
		                                "\r\n\r\n        World Events: {6}" +
		                                "\r\n        World Event Duration: {7}" +
		                                "\r\n        World Event Reset Timer: {8}" +
		                                "\r\n        Current World Event: {9}" +
		                                "\r\n        Current World Event Characters: {14}" +
		                                "\r\n        Current World Event Start: {10}" +
		                                "\r\n        Current World Event End: {11}" +
		                                "\r\n        Current World Event Time Lapsed: {12}" +
		                                "\r\n        Current World Event Active: {13}",
		                                System.DateTime.UtcNow.Ticks,
		                                ServerTime.Now.Ticks,

		                                string.Format("{0} {1}", System.DateTime.UtcNow.ToLongDateString(), System.DateTime.UtcNow.ToLongTimeString()),
		                                string.Format("{0} {1}", ServerTime.Now.ToLongDateString(), ServerTime.Now.ToLongTimeString()),

		                                Account.ServerTimeOffset,
		                                string.Empty,

		                                                                        GameMetadata.WorldEvents.Count,
		                                WorldEvent.WorldEventDuration.TimeSpanToString(),
		                                WorldEvent.WorldEventDowntimeDuration.TimeSpanToString(),

			                            GameMetadata.CurrentWorldEventId.ToString() + " : " + GameMetadata.WorldEvents[GameMetadata.CurrentWorldEventId].EventTitle,

				                        WorldEvent.CurrentWorldEventStart.ToShortDateString() + " " + WorldEvent.CurrentWorldEventStart.ToShortTimeString(),
				                        WorldEvent.CurrentWorldEventEnd.ToShortDateString() + " " + WorldEvent.CurrentWorldEventEnd.ToShortTimeString(),

		                                WorldEvent.CurrentWorldEventTimeLapsed.TimeSpanToString(),
		                                WorldEvent.CurrentWorldEventActive,
		                                string.Join(", ", GameMetadata.WorldEvents[GameMetadata.CurrentWorldEventId].EventTeamCharacters.Select((id) => { return string.Format("\n\t\t[{0}] {1}", id, GameMetadata.Characters[id].GetEvolution(1).Name); }).ToArray())
		                                ));

        // After the local log, it asks the server for its own time report.
        GameOperations.RequestDebugTime();
	}

	/// <summary>
	/// Parses the account id with Convert.ToInt32 and logs it next to the code from
	/// FriendCodes.Encode.
	/// </summary>
	private void EncodeFriend( string msg )
	{
		int id = System.Convert.ToInt32(msg);
		DisplayUtils.Log ("AccountId [" + msg + "] >> Friend Code [" + FriendCodes.Encode (id).ToString() + "]");
	}

	/// <summary>
	/// Any exception thrown by FriendCodes.Decode is caught, and only "Friend Code Invalid" is
	/// logged.
	/// </summary>
	private void DecodeFriend( string msg )
	{
		int id = 0;

		try
		{
			id = FriendCodes.Decode(msg);
			DisplayUtils.Log (string.Format ("Friend Code [{0}] >> AccountId [{1}]", msg, id.ToString()));
		}
		catch
		{
			DisplayUtils.Log("Friend Code Invalid");
		}
	}

	/// <summary>
	/// Sets the trophy total instead of adding to it. Only 0 is rejected, so negative values are
	/// sent.
	/// </summary>
	private void SetTrophies( string msg )
	{
        int trophies = System.Convert.ToInt32(msg);

		if ( trophies == 0 )
		{
			DisplayUtils.LogError("COMMAND[AddTrophies] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}

        GameOperations.HackSetTrophies ( trophies );
		
		iConsole.HideConsole ();
		DisplayUtils.Log("[HACK] Set " + trophies + " Trophies to your Account.");
    }
	
	/// <summary>
	/// Rejects 0 and sends any other value, negatives included, to the server. The same pattern is
	/// used for orbs, gems, dust and tokens.
	/// </summary>
	private void AddGold( string msg )
	{
		int gold = System.Convert.ToInt32(msg);
		
		if ( gold == 0 )
		{
            DisplayUtils.LogError("COMMAND[AddGold] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}
		
		GameOperations.HackAddGold(gold);
		
		iConsole.HideConsole ();
		DisplayUtils.Log("[HACK] Server request sent to add " + gold + " Gold to your Account.");
	}
	
	/// <summary>
	/// Same pattern as AddGold, using HackAddOrbs.
	/// </summary>
	private void AddOrbs( string msg )
	{
		int orbs = System.Convert.ToInt32(msg);
		
		if ( orbs == 0 )
		{
            DisplayUtils.LogError("COMMAND[AddOrbs] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}

		GameOperations.HackAddOrbs(orbs);
		
		iConsole.HideConsole ();
		DisplayUtils.Log("[HACK] Server request send to add " + orbs + " Orbs to your Account.");
	}
	
	/// <summary>
	/// Same pattern as AddGold, using HackAddGems.
	/// </summary>
	private void AddGems( string msg )
	{
		int gems = System.Convert.ToInt32(msg);
		
		if ( gems == 0 )
		{
            DisplayUtils.LogError("COMMAND[AddGems] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}
		
		GameOperations.HackAddGems(gems);
		
		iConsole.HideConsole ();
		DisplayUtils.Log("[HACK] Server request sent to add " + gems + " Gems to your Account.");
	}

	/// <summary>
	/// Same pattern as AddGold, using HackAddDust.
	/// </summary>
	private void AddDust( string msg )
	{
		int amount = System.Convert.ToInt32(msg);
		
		if ( amount == 0 )
		{
			DisplayUtils.LogError("COMMAND[AddGems] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}
		
		GameOperations.HackAddDust( amount );
		
		iConsole.HideConsole ();
		DisplayUtils.Log("[HACK] Server request sent to add " + amount + " Crafting Dust to your Account.");
	}

	/// <summary>
	/// Same pattern as AddGold, using HackAddTokens.
	/// </summary>
	private void AddTokens( string msg )
	{
		int amount = System.Convert.ToInt32(msg);
		
		if ( amount == 0 )
		{
			DisplayUtils.LogError("COMMAND[AddGems] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}
		
		GameOperations.HackAddTokens(amount);
		
		iConsole.HideConsole ();
		DisplayUtils.Log("[HACK] Server request sent to add " + amount + " Event Tokens to your Account.");
	}

	/// <summary>
	/// An id of 0 is rejected with an error. An id missing from GameMetadata.Characters returns
	/// with no log. A known id is logged before the server request is made.
	/// </summary>
	private void AddCharacter( string msg )
	{
		int charId = System.Convert.ToInt32(msg);
		
		if ( charId == 0 )
		{
			DisplayUtils.LogError("COMMAND[AddCharacter] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}
		
		if ( !GameMetadata.Characters.ContainsKey(charId) )
		{
			return;
		}
		DisplayUtils.Log("[HACK] Added Character [" + GameMetadata.Characters[charId].GetName(1) + "] to Barracks.");
		
		GameOperations.HackAddCharacter ( charId );
		iConsole.HideConsole ();
	}

	private void AddAllCharacters( string msg )
	{
		DisplayUtils.Log("[HACK] Added All Characters to Barracks.");
		GameOperations.HackAddAllCharacters();
	}

	/// <summary>
	/// Adds the item to the local Account first and then sends the server request, so the local
	/// inventory changes before the server replies. Unknown ids return silently.
	/// </summary>
	private void AddItem( string msg )
	{
		int itemId = System.Convert.ToInt32(msg);
		
		if ( itemId == 0 )
		{
			DisplayUtils.LogError("COMMAND[AddCharacter] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}
		
		if ( !GameMetadata.Items.ContainsKey(itemId) )
		{
			return;
		}
		
		Account.AddItem( itemId );
		DisplayUtils.Log("[HACK] Added Item [" + GameMetadata.Items[itemId].Name + "] to Workshop.");

		GameOperations.HackAddItem ( itemId );
	}

	/// <summary>
	/// Adds every item id from GameMetadata locally, then sends a single server request for all of
	/// them.
	/// </summary>
	private void AddAllItems( string msg )
	{
		foreach ( int key in GameMetadata.Items.Keys )
		{
			Account.AddItem( key );
		}
		DisplayUtils.Log("[HACK] Added All Available Items to Workshop.");

		GameOperations.HackAddAllItems();
	}

	private void ListItems( string msg )
	{
		string s = "\n\n***********************************************************************************************\n\n";
		s += "List of all Items by name and id:\n\n";
		
		foreach ( Item i in GameMetadata.Items.Values )
		{
			s += "[" + i.ID + "] " + i.Name + "\n";
		}
		s += "\n***********************************************************************************************\n";
		
		DisplayUtils.Log (s);
	}

	/// <summary>
	/// Adds one of the boost locally, with quantity 1, then sends the server request. Unknown ids
	/// return silently.
	/// </summary>
	private void AddBattleBoost( string msg )
	{
		int boostId = System.Convert.ToInt32(msg);
		
		if ( boostId == 0 )
		{
			DisplayUtils.LogError("COMMAND[AddCharacter] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}

		if ( !GameMetadata.BattleBoosts.ContainsKey(boostId) )
		{
			return;
		}

		Account.AddBattleBoost( boostId, 1 );
		DisplayUtils.Log("[HACK] Added Battle Boost [" + GameMetadata.BattleBoosts[boostId].Name + "] to Account.");

		GameOperations.HackAddBattleBoost ( boostId );
	}

	/// <summary>
	/// Adds one of every boost locally, then sends a single server request.
	/// </summary>
	private void AddAllBattleBoosts( string msg )
	{
		foreach ( int key in GameMetadata.BattleBoosts.Keys )
		{
			Account.AddBattleBoost( key, 1 );
		}
		DisplayUtils.Log("[HACK] Added All Available Battle Boosts to Account.");
		
		GameOperations.HackAddAllBattleBoosts();
	}

	private void ListBattleBoosts( string msg )
	{
		string s = "\n\n***********************************************************************************************\n\n";
		s += "List of all Battle Boosts by name and id:\n\n";
		
		foreach ( BattleBoost bb in GameMetadata.BattleBoosts.Values )
		{
			s += "[" + bb.ID + "] " + bb.Name + "\n";
		}
		s += "\n***********************************************************************************************\n";
		
		DisplayUtils.Log (s);
	}

	/// <summary>
	/// Adds the flag locally, then sends the server request. Unknown ids return silently.
	/// </summary>
	private void AddBattleFlag( string msg )
	{
		int flagId = System.Convert.ToInt32(msg);
		
		if ( flagId == 0 )
		{
			DisplayUtils.LogError("COMMAND[AddCharacter] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}

		if ( !GameMetadata.BattleFlags.ContainsKey(flagId) )
		{
			return;
		}

		Account.AddBattleFlag( flagId );
		DisplayUtils.Log("[HACK] Added Battle Flag [" + GameMetadata.BattleFlags[flagId].Name + "] to Account.");

		GameOperations.HackAddBattleFlag ( flagId );
	}

	/// <summary>
	/// Adds every flag locally, then sends a single server request.
	/// </summary>
	private void AddAllBattleFlags( string msg )
	{
		foreach ( int key in GameMetadata.BattleFlags.Keys )
		{
			Account.AddBattleFlag( key );
		}
		DisplayUtils.Log("[HACK] Added All Available Battle Flags to Account.");
		
		GameOperations.HackAddAllBattleFlags();
	}

	private void ListBattleFlags( string msg )
	{
		string s = "\n\n***********************************************************************************************\n\n";
		s += "List of all Battle Flags by name and id:\n\n";
		
		foreach ( BattleFlag bf in GameMetadata.BattleFlags.Values )
		{
			s += "[" + bf.BattleFlagID + "] " + bf.Name + "\n";
		}
		s += "\n***********************************************************************************************\n";
		
		DisplayUtils.Log (s);
	}

	/// <summary>
	/// Adds a CompletedMission at Elite difficulty, stamped with the current server time, for each
	/// mission not yet in CompletedMissions. Missions that are already completed keep their
	/// entries, and nothing is sent to the server.
	/// </summary>
	private void DebugMissions( string msg )
	{
		foreach( Mission m in GameMetadata.Missions.Values )
		{
			if ( !Account.account.CompletedMissions.ContainsKey(m.ID) )
			{
				CompletedMission cm = new CompletedMission ();
				cm.MissionID = m.ID;
				cm.CurrentDifficulty = (int)Difficulty.Elite;
				cm.DateCompleted = DataUtils.DateTimeToInt(ServerTime.Now);
				
				Account.account.CompletedMissions.Add(cm.MissionID, cm);
			}
		}
		
		DisplayUtils.Log ("Debug Missions Enabled. This change is client side only and will allow you to test missions but the results will not be persisted by the server.");
	}

	/// <summary>
	/// Only sets a static flag. The Barracks menu has to be reopened to pick it up, as the log text
	/// says.
	/// </summary>
	private void DebugBarracks( string msg )
	{
		BarracksMenu.DebugButtonsEnabled = true;
		DisplayUtils.Log ("Debug Barracks Enabled. If you are currently in the Barracks menu you will need to leave and renter the Barracks for changes to take effect.");
	}

	private void DisableTutorials( string msg )
	{
	}

	/// <summary>
	/// Wraps the text in a ChatMessage with room 0, source -1, the account's display name and the
	/// next sim_msg_id, then feeds it to Account as if it had been received.
	/// </summary>
	private void SimulateLocalChatMessage( string msg )
	{
		ChatMessage cm = new ChatMessage ();
		cm.Message = msg;
        cm.MessageId = sim_msg_id++;
		cm.RoomId = 0;
		cm.SourceId = -1;
		cm.SourceName = Account.DisplayName;
        cm.Timestamp = ServerTime.Now;
		Account.SimulateLocalChatMessageReceived(cm);
		
		iConsole.HideConsole ();
	}

	/// <summary>
	/// Builds a GameMessage with an empty MessageId and source -1 and passes it to Account as a
	/// received private message.
	/// </summary>
	private void SimulatePrivateMessage( string msg )
	{
		TorlaNex.Social.Models.GameMessage cm = new TorlaNex.Social.Models.GameMessage ();
		cm.Message = msg;
        cm.MessageId = string.Empty;
		cm.SourceId = -1;
		cm.SourceName = Account.DisplayName;
        cm.Timestamp = ServerTime.Now;
		Account.SimulatePrivateMessageReceived(cm);
		
		iConsole.HideConsole ();
	}

	/// <summary>
	/// All spaces are removed but case is kept, so "large" matches and "Large" does not. The chest
	/// level is CastleLevel * 5: castle level 4 requests level 20. "normal" maps to Medium.
	/// </summary>
	private void SimulateChest( string msg )
	{
		switch ( msg.Replace (" ", string.Empty) )
		{
		case "locked":
			GameOperations.HackSendTreasureChest(ChestTypes.Locked, Account.CastleLevel * 5);
            iConsole.HideConsole();
            break;

		case "boss":
            GameOperations.HackSendTreasureChest(ChestTypes.Boss, Account.CastleLevel * 5);
			iConsole.HideConsole();
			break;
			
		case "large":
			GameOperations.HackSendTreasureChest(ChestTypes.Large, Account.CastleLevel * 5);
			iConsole.HideConsole();
			break;

		case "medium":
			GameOperations.HackSendTreasureChest(ChestTypes.Medium, Account.CastleLevel * 5);
			iConsole.HideConsole();
			break;
			
		case "normal":
			GameOperations.HackSendTreasureChest(ChestTypes.Medium, Account.CastleLevel * 5);
			iConsole.HideConsole();
			break;

		case "small":
			GameOperations.HackSendTreasureChest(ChestTypes.Small, Account.CastleLevel * 5);
			iConsole.HideConsole();
			break;

		default:
			DisplayUtils.LogError("COMMAND[SimulateChest] : Invalid parameter [" + msg + "]. Requires a <string> - The type of chest (Locked, Large, Medium, Small).");
			break;
		}
	}

	/// <summary>
	/// Resets local currency and castle level, sets four PlayerPrefs keys to "1" and empties the
	/// local character collection. No server request is made.
	/// </summary>
	private void SimTutorial( string msg )
	{
		Account.CastleLevel = 1;
		Account.Orbs = 0;
		Account.Gold = 100;
		Account.Gems = 100;
		
		PlayerPrefs.SetString( "s_ga", "1" );
		PlayerPrefs.SetString( "s_ma", "1" );
		PlayerPrefs.SetString( "s_mu", "1" );
		PlayerPrefs.SetString( "s_fx", "1" );
		
		Account.Characters.Clear();
	}

	/// <summary>
	/// For each owned character, sets the level, zeroes Boost and sets CompletionTime to now, on
	/// the client only. A level of 0 is rejected.
	/// </summary>
	private void SetAllLevels( string msg )
	{
		int level = System.Convert.ToInt32(msg);
		
		if ( level == 0 )
		{
			DisplayUtils.LogError("COMMAND[SetAllLevels] : Invalid parameter [" + msg + "]. Requires an <int> other than 0.");
			return;
		}
		
		foreach ( CharacterData cd in Account.Characters.Values )
		{
			cd.Level = level;
			cd.Boost = 0;
            cd.CompletionTime = ServerTime.Now;
		}
		
		DisplayUtils.Log ("[HACK] Set all Character levels in Barracks to [" + level.ToString() + "].");
	}

	private void ProfileDump( string msg )
	{
		Account.ProfileDump ();
	}

	/// <summary>
	/// Runs in this order: Facebook logout if Facebook was initialised, wipe auth data, reset
	/// NetworkManager.ins and destroy it, then re-initialise through Game.Init with ManagerInit.ins
	/// and Game.Run.
	/// </summary>
	private void Logout( string msg )
	{
		if( NetworkManager.FacebookInit )
		{
			FB.Logout();
		}

		AuthManager.WipeAuthData();
		NetworkManager.ins.Reset ();
		GameObject.Destroy(NetworkManager.ins);
		Game.Init(ManagerInit.ins);
		Game.Run ();
	}

	private void LoadSandboxMenu( string msg )
	{
		iConsole.HideConsole ();
		
		SandboxMenu.Show();
	}

	private void UnlockNextMission( string msg )
	{
		DisplayUtils.LogWarning ("UnlockNextMission: This command has been deprecated and is no longer valid. Use command 'debugmissions' instead.");
	}

	/// <summary>
	/// The console is hidden before parsing, so it stays closed even when Convert.ToInt32 throws on
	/// a bad number.
	/// </summary>
	private void ShowDialogue( string msg )
	{
		iConsole.HideConsole ();
		
		int conversationNumber = System.Convert.ToInt32(msg);

        Account.ForceShowDialogue(conversationNumber);

		}
		
    /// <summary>
    /// Hides the console and passes a fixed array of CharacterDialogue entries, alternating LEFT
    /// and RIGHT alignment, to ModalCharacterDialogue.Show with null as the second argument.
    /// </summary>
    private void PlaySitcom( string msg )
    {
		iConsole.HideConsole ();
		

		ModalCharacterDialogue.Show( new CharacterDialogue[]{
									 new CharacterDialogue(DialogueCharacters.Lord_Bot, new string[]{"Welcome to Lord Bot's Pimpin' Party 2013!"}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"Yea.. yea..", "Where's the beer?"}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"Hey fat ass!"}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"What...?"}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"You want a piece of this?"}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"You pathetic insect!", "I'll crush you in one blow!"}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"Oh yeah?", "Let's dance."}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Faceless_Knight, new string[]{"Ooooo!\nDid someone say dance?"}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"Oh god..."}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"Who invited him?"}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"..."}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"..."}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.King_Dragon, new string[]{"I did."}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"Oh...", "Hey Ian."}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"Ian?", "Who the hell is Ian?"}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.King_Dragon, new string[]{"I am...", "It's my middle name...", "I seriously wish I never told him that..."}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"Wait... wait...", "So you're telling me that your initials are D.I.K?!"}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.King_Dragon, new string[]{"Yea. So?"}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Faceless_Knight, new string[]{"Mmmm.", "You have my full attention."}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.QuestBot, new string[]{"Alright. alright.", "That's enough guys.", "Let's just settle down and have some cheese."}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Big_Chief, new string[]{"I do love cheese."}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"I have to admit.", "That's some good looking cheese."}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Urmuk, new string[]{"MUCK SMASH!!!!!"}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"God Dammit!!!", "Where the hell did he come from?"}, Alignment.RIGHT),
									 new CharacterDialogue(DialogueCharacters.Urmuk, new string[]{"MUCK CHEESE!", "WAHAHAHA"}, Alignment.LEFT),
									 new CharacterDialogue(DialogueCharacters.Banditron, new string[]{"That's it...", "I'm out of here."}, Alignment.RIGHT) }, null);


	}

	/// <summary>
	/// Builds one report of device hardware, graphics, application paths and settings, plus account
	/// analytics, and logs it in a single call.
	/// </summary>
	private void ShowDeviceInfo( string msg )
	{
		string s = "\n\n***********************************************************************************************\n\n";
		s += "Device Info:\n\n";
		
		s += "    --- GENERAL ---  \n";
		s += " [Model] " + SystemInfo.deviceModel + "\n";
		s += " [Name]  " + SystemInfo.deviceName + "\n";
		s += " [Type]  " + SystemInfo.deviceType + "\n";
		s += " [UDID]  " + SystemInfo.deviceUniqueIdentifier + "\n";
		s += " [GDID] " + SystemInfo.graphicsDeviceID + "\n";
		s += " [OS] " + SystemInfo.operatingSystem + "\n";
		s += " [# of Processors] " + SystemInfo.processorCount + "\n";
		s += " [Processor Type] " + SystemInfo.processorType + "\n";
		s += " [Total System Memory] " + SystemInfo.systemMemorySize + "\n";
		
		
		s += "\n    --- GRAPHICS ---  \n";
		s += " [Average FPS since Startup] " + ManagerInit.AverageFPS + "\n";
		s += " [Graphics Name] " + SystemInfo.graphicsDeviceName + "\n";
		s += " [Graphics Vendor] " + SystemInfo.graphicsDeviceVendor + "\n";
		s += " [Graphics Vendor Id] " + SystemInfo.graphicsDeviceVendorID + "\n";
		s += " [Graphics Device Version] " + SystemInfo.graphicsDeviceVersion + "\n";
		s += " [Total Graphics Memory] " + SystemInfo.graphicsMemorySize + "\n";
		s += " [Pixel Fill Rate] " + SystemInfo.graphicsPixelFillrate + "\n";
		s += " [Graphics Shader Level] " + SystemInfo.graphicsShaderLevel + "\n";
		s += " [Max Supported Texture Size] " + SystemInfo.maxTextureSize + "\n";
		s += " [Supports NPOT?] " + SystemInfo.npotSupport + "\n";
		s += " [Supported Render Target Count] " + SystemInfo.supportedRenderTargetCount + "\n";
		s += " [Supports 3d Textures?] " + SystemInfo.supports3DTextures + "\n";
		s += " [Supports Accelerometer?] " + SystemInfo.supportsAccelerometer + "\n";
		s += " [Supports Compute Shaders?] " + SystemInfo.supportsComputeShaders + "\n";
		s += " [Supports Gyroscope?] " + SystemInfo.supportsGyroscope + "\n";
		s += " [Supports Image Effects?] " + SystemInfo.supportsImageEffects + "\n";
		s += " [Supports Instancing?] " + SystemInfo.supportsInstancing + "\n";
		s += " [Supports Location Services?] " + SystemInfo.supportsLocationService + "\n";
		s += " [Supports Render Textures?] " + SystemInfo.supportsRenderTextures + "\n";
		s += " [Supports Shadows?] " + SystemInfo.supportsShadows + "\n";
		s += " [Supports Stencils?] " + SystemInfo.supportsStencil + "\n";
		s += " [Supports Vertex Programs?] " + SystemInfo.supportsVertexPrograms + "\n";
		s += " [Supports Vibration?] " + SystemInfo.supportsVibration + "\n";

		s += "\n    --- APPLICATION ---  \n";
		s += " [Data Path] " + Application.dataPath + "\n";
		s += " [Persistent Data Path] " + Application.persistentDataPath + "\n";
		s += " [Cache URL (absolute)] " + Application.absoluteURL + "\n";
		s += " [Background Thread Loading Priority] " + Application.backgroundLoadingPriority + "\n";
		// Prints the negation of Application.genuine.
		s += " [Is Pirated?] " + !Application.genuine + "\n";
		s += " [Target Platform] " + Application.platform + "\n";
		s += " [System Language] " + Application.systemLanguage + "\n";
		s += " [Target Frame Rate] " + Application.targetFrameRate + "\n";
		s += " [Built with Unity Version] " + Application.unityVersion + "\n";
		s += " [Web Security Enabled?] " + Application.webSecurityEnabled + "\n";
		s += " [Web Security Host URL] " + Application.webSecurityHostUrl + "\n";
		
		s += "\n    --- BATTLE QUEST ---  \n";
		s += " [Account Guid] " + Account.AccountGuid + "\n";
		s += " [Account Id] " + Account.AccountID + "\n";
		s += " [Session Id] " + AuthManager.authSessionGuid + "\n";
		s += " [Display Name] " + Account.DisplayName + "\n";
		// Castle level is shown against DataUtils.CastleLevelCap, while barracks level uses
		// Account.BarracksLevelCap.
		s += " [Castle Level] " + Account.CastleLevel + " of " + DataUtils.CastleLevelCap + "\n";
		s += " [Barracks Level] " + Account.BarracksLevel + " of " + Account.BarracksLevelCap + "\n";
		s += " [Current Orbs] " + Account.Orbs + "\n";
		s += " [Current Gold] " + Account.Gold + "\n";
		s += " [Current Gems] " + Account.Gems + "\n";
		s += " [Current Trophies] " + Account.Trophies + "\n";
		s += " [Active Battle Flag] " + Account.ActiveBattleFlag.Name + " [id:" + Account.ActiveBattleFlag.BattleFlagID + "]\n";
		s += " [Battle Boosts Used] " + Account.Analytic_BattleBoostsUsed + "\n";
		s += " [Bosses Defeated] " + Account.Analytic_BossesDefeated + " of " + Account.Analytic_TotalBosses + "\n";
		s += " [Castle Level Cap] " + Account.Analytic_CastleLevelCap + "\n";
		s += " [Chest Gifted] " + Account.Analytic_ChestsGifted + "\n";
		s += " [Chests Received] " + Account.Analytic_ChestsReceived + "\n";
		s += " [Favorite Fighter] " + Account.Analytic_FavoriteFighter + "\n";
		s += " [Flawless PvP Victories] " + Account.Analytic_FlawlessPvpVictories + "\n";
		s += " [Gems Collected] " + Account.Analytic_GemsCollected + "\n";
		s += " [Gems Spent] " + Account.Analytic_GemsSpent + "\n";
		s += " [Gold Collected] " + Account.Analytic_GoldCollected + "\n";
		s += " [Gold Collected From Loot Bags] " + Account.Analytic_GoldFromLootBags + "\n";
		s += " [Gold Spent] " + Account.Analytic_GoldSpent + "\n";
		s += " [Highest Trophy Count Attained] " + Account.Analytic_HighestTrophyCount + "\n";
		s += " [Elites Acquired] " + Account.Analytic_ElitesAcquired + " of " + Account.Analytic_TotalElites + "\n";
		s += " [Loot Bags Collected] " + Account.Analytic_LootBagsCollected + "\n";
		s += " [Orbs Collected] " + Account.Analytic_OrbsCollected + "\n";
		s += " [Orbs Spent] " + Account.Analytic_OrbsSpent + "\n";
		s += " [Stars Earned] " + Account.Analytic_StarsEarned + " of " + Account.Analytic_TotalStars + "\n";
		s += " [Total PvE Knockouts] " + Account.Analytic_TotalPveKnockouts + "\n";
		s += " [Total PvE Troops Lost] " + Account.Analytic_TotalPveTroopsLost + "\n";
		s += " [Total PvP Battles] " + Account.Analytic_TotalPvpBattles + "\n";
		s += " [Total PvP Knockouts] " + Account.Analytic_TotalPvpKnockouts + "\n";
		s += " [Total PvP Troops Lost] " + Account.Analytic_TotalPvpTroopsLost + "\n";
		s += " [Total PvP Wins] " + Account.Analytic_TotalPvpWins + "\n";
		s += " [Troops Evolved] " + Account.Analytic_TroopsEvolved + "\n";
		s += " [Troops Turned to Elites] " + Account.Analytic_TroopsEliteized + "\n";
		s += " [Troops Unlocked] " + Account.Analytic_TroopsUnlocked + " of " + Account.Analytic_TotalUniqueTroops + "\n";
		s += " [Items Collected] " + Account.Analytic_UpgradePartsFound + "\n";
		s += " [Current Map Type] " + Account.CurrentMapMode + "\n";
		// Looks up the mission name only when GameMetadata.Missions has Account.CurrentMission;
		// otherwise it prints "None".
		s += " [Last Mission Selected] " + (GameMetadata.Missions.ContainsKey(Account.CurrentMission) ? GameMetadata.Missions[Account.CurrentMission].Name + " [id:" + GameMetadata.Missions[Account.CurrentMission].ID + "]" : "None") + "\n";
		s += " [Server Time Offset (in seconds)] " + Account.ServerTimeOffset + "\n";

		s += "\n***********************************************************************************************\n";
		
		DisplayUtils.Log (s);
	}

	/// <summary>
	/// Computes both trophy changes. " 1200 1000" gives winner 1200 and loser 1000. The difference
	/// is 200, so the gain is 15 - Round(200^0.42 ≈ 9.26) = 6, and the loss is also 6.
	/// </summary>
	private void SimulateTrophyCalc( string msg )
	{
		// The braces show the exact argument, including the leading space that puts the numbers at
		// indexes 1 and 2.
		Debug.Log ("{" + msg + "}");
		string[] parms = msg.Split(' ');
		
		int winnerTrophies = System.Convert.ToInt32 (parms[1]);
		int loserTrophies = System.Convert.ToInt32 (parms[2]);
		
		// Only the opposing side of each difference is floored at 1000. The winner's difference
		// uses its raw count against lt, and the loser's difference uses wt against the raw loser
		// count.
		int wt = Math.Max (1000, winnerTrophies);
		int lt = Math.Max (1000, loserTrophies);
		
		double winnerGain = 15;
		double loserLoss = 15;
		
		// A winner above the floored loser gains less: 15 minus the rounded diff^0.42. Otherwise
		// it gains more: 15 plus the rounded |diff|^0.48. For winner 900 against loser 1100, lt is
		// 1100 and diff is -200, so the gain is 15 + 13 = 28.
		double diff = ( winnerTrophies - lt );
		if ( diff > 0 ) 
		{
			winnerGain = 15 - Math.Round( Math.Pow( diff, 0.42 ) );
		}
		else 
		{
			winnerGain = 15 + Math.Round( Math.Pow( Math.Abs(diff), 0.48 ) );
		}
		// Clamps the gain to between 1 and 50. Math.Round here rounds exact halves to the even
		// number.
		winnerGain = Math.Max (1, Math.Min (50, winnerGain));
		
		// For winner 900 and loser 1100, wt is 1000 and diff is -100, so the loss is 15 +
		// Round(100^0.48 ≈ 9.12) = 24, then clamped to between 1 and 50.
		diff = ( wt - loserTrophies );
		if ( diff > 0 ) 
		{
			loserLoss = 15 - Math.Round( Math.Pow( diff, 0.42 ) );
		}
		else 
		{
			loserLoss = 15 + Math.Round( Math.Pow( Math.Abs(diff), 0.48 ) );
		}
		loserLoss = Math.Max (1, Math.Min (50, loserLoss));
		
		DisplayUtils.Log ("Trophy Calc:\nWinner {" + winnerTrophies.ToString () + "} Gained {" + winnerGain.ToString () + "}\nLoser {" + loserTrophies.ToString () + "} Lost {" + loserLoss.ToString () + "}");
	}

	/// <summary>
	/// Hides the console, then opens the starting character selection menu.
	/// </summary>
	private void CharacterSelect( string msg )
	{
		iConsole.HideConsole ();
		
		SelectStartingCharactersMenu.Show();
	}

	#endregion
}
