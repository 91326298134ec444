using System.Collections.Generic;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

using BattleTeamModel = TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTeamModel;

/// <summary>
/// When the source character itself is defeated, and the player has not forfeited, its team's
/// MaximumActiveCharacters rises by BaseValue truncated to an int. For example, a maximum of 3 with
/// BaseValue 1 becomes 4. happened is never reset here, so this fires at most once per instance.
/// CurrentBattle is not null-checked, so a battle must be active whenever a defeat event arrives.
/// </summary>
public class BattleAbilityEffect_Splinter : BattleAbilityEffect
{
	#region Initalization Methods
	/// <summary>
	/// Initalizes the component.
	/// </summary>
	/// <param name="ability">Ability.</param>
	/// <param name="abilityEffect">Ability effect.</param>
	public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
	{
		// Default initalization
		base.Init(ability, abilityEffect);

		// Referenece the defeat callback
		BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
	}

	/// <summary>
	/// Remove this instance.
	/// </summary>
	public override void Remove()
	{
		// Default
		base.Remove();

		// Unreferenece the defeat callback
		BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
	}
	#endregion

	#region Callback Methods
	/// <summary>
	/// Raises the character defeated event.
	/// </summary>
	/// <param name="character">Character.</param>
	/// <param name="source">Source.</param>
	private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
	{
		// Check if we HAVE a source char (safety first!)
		if (SourceCharacter == null)
			return;

		// Make sure this is ourselves!
		if (SourceCharacter != character)
			return;

		// Check if forfeited
		if (BattleManager.Instance.PlayerForfeited)
			return;

		// Check if we've already triggered
		if (happened)
			return;

		// Otherwise, set trigger
		happened = true;

		// Grab the team model
		BattleTeamModel teamModel = BattleSystem.CurrentBattle.BattleData.GetAccountModel(SourceCharacter.TeamId).Team;

		// Debug
		Debug.Log("Splinter Triggered! Adjusting Max Team Size from [" + teamModel.MaximumActiveCharacters + "] to [" + (teamModel.MaximumActiveCharacters + (int)BaseValue) + "]");

		// Raise the maximum team size
		teamModel.MaximumActiveCharacters += (int)BaseValue;
	}
	#endregion
}
