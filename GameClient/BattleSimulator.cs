/*
 * Looks up a battle's data by id and runs a coroutine that logs a start message and waits a
 * quarter second. It then logs completion, hands the battle id to an optional callback and
 * destroys its own GameObject. Init must run first, because both steps read the fields it sets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class BattleSimulator : MonoBehaviour {

    //
    // Members:
    //
    private Action<Guid> CompletionCallback;
    private BattleDataModel BattleData;

    //
    // Methods:
    //
    public void Init(Guid battleId, Action<Guid> completionCallback) {
        BattleData = BattleSystem.GetBattleData(battleId);
        CompletionCallback = completionCallback;

        StartCoroutine(BattleSim());
    }

    private IEnumerator BattleSim() {
        DisplayUtils.Log("Battle Id[" + BattleData.BattleGuid + "] Simulation has started.");
        yield return new WaitForSeconds(0.25f);

        SimulationCompleted();
    }

    private void SimulationCompleted () {
        DisplayUtils.Log ("Battle Id[" + BattleData.BattleGuid + "] Simulation has completed.");
        if ( CompletionCallback != null )
            CompletionCallback.Invoke (BattleData.BattleGuid);

        // Removes the host object, so each simulator runs once.
        Destroy (gameObject);
    }
}
