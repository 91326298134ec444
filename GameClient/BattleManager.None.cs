/*
 * BattleManager_None adds no members, so it behaves exactly like BattleManager.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

#region Definition Methods
public class BattleManager_None : BattleManager
{
    #region Constructors
    #endregion
}
#endregion
