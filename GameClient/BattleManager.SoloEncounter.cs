/*
 * BattleManager_SoloEncounter adds no members, so it keeps every BattleManager behaviour
 * unchanged.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
#region Definition Methods
public class BattleManager_SoloEncounter : BattleManager
{
    #region Constructors
    #endregion
}
#endregion
