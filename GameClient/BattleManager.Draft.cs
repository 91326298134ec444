/*
 * BattleManager_Draft adds no members, so it behaves exactly like BattleManager.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
#region Definition Methods
public class BattleManager_Draft : BattleManager
{
    #region Constructors
    #endregion
}
#endregion
