/*
 * Stores per-battle setup data and results in dictionaries keyed by the battle guid's string form,
 * inside a lazily created singleton reached through ins. StartBattle gives the data a guid if it
 * has none, stores it, records the completion callback, sets CurrentBattle and creates a
 * BattleManager for that guid. ViewBattle attaches a BattleSimulator to a new GameObject and
 * routes its completion through ViewBattleCompleted to the caller's handler. Results are stored
 * with LogBattleResults and read back with GetBattleResults, and both lookups return null for an
 * unknown id.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

using ClientCharacter = TorlaNex.MightAndMayhem.Client.Data.Character;

public class BattleSystem
{
    /// <summary>
    /// Only one completion callback is held at a time; each StartBattle replaces it.
    /// </summary>
    public static System.Action<System.Guid> _BattleCompletionCallback;

    /// <summary>
    /// The battle being played: set by StartBattle, cleared when the battle is unloaded.
    /// </summary>
    public static BattleState CurrentBattle;

    private BattleSimulator _battleSimulatorInstance;

    /// <summary>
    /// Each read yields a new random guid, not a counter value.
    /// </summary>
    private System.Guid _nextBattleID
    {
        get
        {
            return Guid.NewGuid();
        }
    }

    // Dictionary to store all battle data for X number of encounters at a time.
    private System.Collections.Generic.Dictionary<string, BattleDataModel> _battleData = new Dictionary<string, BattleDataModel>();

    /// <summary>
    /// Keyed the same way as _battleData, by guid string.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, BattleResultsModel> _battleResults = new Dictionary<string, BattleResultsModel>();

    public static BattleSystem _singleton;

    /// <summary>
    /// The first read creates the instance. Assigning null makes the next read create an empty one,
    /// which loses all stored data and results.
    /// </summary>
    public static BattleSystem ins
    {
        get
        {
            if (_singleton == null)
                _singleton = new BattleSystem();

            return _singleton;
        }

        set => _singleton = value;
    }

    public BattleSystem()
    {

    }

    /// <summary>
    /// Method Used to start the actual encounter battle.
    /// </summary>
    public static void StartBattle(BattleDataModel battleData, System.Action<System.Guid> callbackFunction)
    {
        // A guid that is already stored makes the Add below throw, because battle data is added,
        // never replaced.
        if (battleData.BattleGuid == System.Guid.Empty)
        {
            battleData.BattleGuid = ins._nextBattleID;            
        }

        // add the data to the battle we just started
        ins._battleData.Add(battleData.BattleGuid.ToString(), battleData);

        // set the callback function when the battle is complete
        BattleSystem._BattleCompletionCallback = callbackFunction;

        // A new state replaces any previous CurrentBattle.
        CurrentBattle = new BattleState { BattleData = battleData };

        // start a battle manager.
        BattleManager.Create().Init(battleData.BattleGuid);
    }

    /// <summary>
    /// Stays null until ViewBattle has run.
    /// </summary>
    public BattleSimulator _battleSimulator
    {
        get { return _battleSimulatorInstance;}
    }

    public static void ViewBattle(System.Guid battleId, System.Action< System.Guid> callbackFunction)
    {
        Debug.Log("Viewing Battle ID[" + battleId.ToString() + "]");

        // Each view call creates its own GameObject, named after the battle id.
        GameObject vi = new GameObject("BattleSimulator_ID" + battleId.ToString());
        BattleSystem.ins._battleSimulatorInstance = vi.AddComponent<BattleSimulator>();
        // The handler is stored before Init, so a completion reported during Init still reaches
        // it.
        ins.viewBattleCompletedHandler = callbackFunction;
        
        BattleSystem.ins._battleSimulatorInstance.Init(battleId, BattleSystem.ins.ViewBattleCompleted);       
    }

    System.Action<System.Guid> viewBattleCompletedHandler;
    /// <summary>
    /// Reads the handler through ins, and drops the completion when no handler is set. Each
    /// ViewBattle overwrites that handler.
    /// </summary>
    private void ViewBattleCompleted(Guid battleObj)
    {
        if (ins.viewBattleCompletedHandler != null)
        {
            ins.viewBattleCompletedHandler(battleObj);
        }
    }

    /// <summary>
    /// Takes the results of the battle, stores it in client memory 
    /// </summary>
    public static bool LogBattleResults(Guid battleId, BattleResultsModel results)
    {
        // Inserts or overwrites, so the latest results for an id win. The method returns true on
        // every path.
        if(BattleSystem.ins._battleResults.ContainsKey(battleId.ToString()))
            BattleSystem.ins._battleResults[battleId.ToString()] = results;
        else
            BattleSystem.ins._battleResults.Add(battleId.ToString(), results);

        return true;
    }

    public static BattleResultsModel GetBattleResults(System.Guid battleId)
    {
        if(!BattleSystem.ins._battleResults.ContainsKey(battleId.ToString()))
        {
            return null;
        }

        return BattleSystem.ins._battleResults[battleId.ToString()];
    }

    /// <summary>
    /// retrieves battle data based on battle id
    /// </summary>
    public static BattleDataModel GetBattleData(System.Guid battleId)
    {
        if (!BattleSystem.ins._battleData.ContainsKey(battleId.ToString()))
        {
            return null;
        }

        return BattleSystem.ins._battleData[battleId.ToString()];
    }

    #region HELPER_METHODS

    /// <summary>
    /// BattleCharacterID is -1, a null items list becomes a new empty list, and Health is not set
    /// here. Offense and defense come from the character for the given level and evolution.
    /// </summary>
    public static BattleCharacterModel BuildBattleCharacter(ClientCharacter gameChar, int level = 1, int evolution = 1, int skin = 1, List<int> items = null )
    {        
        BattleCharacterModel bcm = new BattleCharacterModel()
        {
            CharacterID = gameChar.CharacterID,
            Level = level,
            Evolution = evolution,
            BattleCharacterID = -1,
            ActiveSkinPackage = skin,
            EquippedItems = items != null ? items : new List<int>(),
            Defense = gameChar.GetDefense(level, evolution),
            Offense = gameChar.GetOffense(level, evolution)
        };

        return bcm;
    }

    #endregion

}
