/*
 * Extends BattleManager initialization. After the base OnInit, a battle whose Difficulty equals 1
 * gets a BattleTutorials_Watchtower component added to this game object.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

#region Definition Methods
public class BattleManager_Campaign : BattleManager
{
    #region Constructors

    #endregion
	
	
	protected override void OnInit()
    {
        base.OnInit();

        if(BattleSystem.CurrentBattle.BattleData.Difficulty==1)
        {
            gameObject.AddComponent<BattleTutorials_Watchtower>();
        }
    }
}
#endregion
