/*
 * Declares an empty subclass of BattleManager with no added members.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using UnityEngine.UI;

public class BattleManager_Tutorial : BattleManager
{

}
