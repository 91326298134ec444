/*
 * BattleManager_Duel adds no members, so it keeps every BattleManager behaviour unchanged.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

#region Definition Methods
public class BattleManager_Duel : BattleManager
{
    #region Constructors
    
    #endregion
}
#endregion
