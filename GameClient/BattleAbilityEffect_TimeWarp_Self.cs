using System.Text;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// On execution, allows one more use of SourceAbility this round. Every condition must hold: the
/// ability has been used at most once, the battle is still running, AP covers twice the APCost, and
/// MaximumActivationsThisRound is below 2. For example, an APCost of 3 needs at least 6 AP.
/// </summary>
public class BattleAbilityEffect_TimeWarp_Self : BattleAbilityEffect
{
	#region Initalization Methods
	/// <summary>
	/// Executes the logic.
	/// </summary>
	/// <param name="target">Target.</param>
	public override void ExecuteLogic(CharacterManager target)
	{
		// Defer to parent
		base.ExecuteLogic(target);

		// Sanity check
		if (SourceAbility == null)
			return;

		// Make sure this ability hasn't already been ugpraded once this turn!
		if (SourceAbility.ActivationsThisRound > 1)
			return;

		// See if the current battle is NULL
		if (BattleSystem.CurrentBattle == null)
			return;

		// See if the battle has ended
		if (BattleSystem.CurrentBattle.BattleEnded)
			return;

		// Check if we can afford the ability
		if ((SourceAbility.APCost * 2) > BattleManager.Instance.AP)
			return;

		// Check if the ability has reached our max amount
		if (SourceAbility.MaximumActivationsThisRound >= 2)
			return;

		// Allow more usages this turn since we can afford the ability.
		SourceAbility.MaximumActivationsThisRound++;

		// Notify player of event
		BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4851), QueuedTextTriggers.OnAbilityComplete);
	}
	#endregion
}
