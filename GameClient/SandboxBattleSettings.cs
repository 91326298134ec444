/*
 * Holds sandbox battle settings. UI controls send string values to its OnSubmit methods, which
 * store them as integers.
 */
using UnityEngine;
using System;

public class SandboxBattleSettings : MonoBehaviour
{
    [HideInInspector]
    public int StartingAP;
    [HideInInspector]
    public int APPerRound = 1;
    [HideInInspector]
    public int APLimit = 10;
    [HideInInspector]
    public int RoundLimit = 10000;

    public void OnSubmitAPPerRound(string val)
    {
        // Convert.ToInt32 throws on non-numeric or out-of-range text, and a null string yields 0.
        APPerRound = System.Convert.ToInt32(val);
    }

    public void OnSubmitStartingAP(string val)
    {
        StartingAP = System.Convert.ToInt32(val);
    }

    public void OnSubmitAPLimit(string val)
    {
        APLimit = System.Convert.ToInt32(val);
    }

    public void OnSubmitRoundLimit(string val)
    {
        RoundLimit = System.Convert.ToInt32(val);
    }
}
