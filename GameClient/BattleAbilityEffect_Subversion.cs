using System.Collections.Generic;
using System.Text;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

using BattleStatusEffectModel = TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleStatusEffectModel;

/// <summary>
/// This effect works while the source character is alive and does not itself carry Subversion. It
/// cancels status effects that are positive, visible and dispellable when they are added to a
/// character of another team, and shows floating text over that character. It works only through
/// cancelApplication, so the code that raises OnStatusEffectAdded must read the ref flag after its
/// handlers run.
/// </summary>
public class BattleAbilityEffect_Subversion : BattleAbilityEffect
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

		// Referenece the callback
		BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
	}

	/// <summary>
	/// Remove this instance.
	/// </summary>
	public override void Remove()
	{
		// Default
		base.Remove();

		// Unreferenece the callback
		BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
	}
	#endregion

	#region Callback Methods
	/// <summary>
	/// Raises the status effect added event.
	/// </summary>
	/// <param name="model">Status effect model.</param>
	/// <param name="cancelApplication">Set to cancel the application.</param>
	private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
	{
		// Safety Check
		if (SourceCharacter == null)
			return;

		// Make sure we are alive
		if (SourceCharacter.CachedCharacter.IsDead)
			return;

		// Check if our source character already carries the subversion effect
		if (SourceCharacter == null || SourceCharacter.HasStatusEffect(EffectTypes.Subversion, 0))
			return;

		// Don't dispel negatives
		if (model.IsNegative)
			return;

		// Don't dispel invisible effects
		if (model.IsVisible == false)
			return;

		// Don't dispel non-dispellables
		if (model.IsDispellable == false)
			return;

		// Grab the target
		CharacterManager target = BattleManager.GetCharacterManager(model.Target);

		// Sanity check
		if (target == null)
			return;

		// Check if the TEAMS are the same, as we don't want to dispel ourselves
		if (target.TeamId == TeamId)
			return;

		// Exclude this effect
		cancelApplication = true;

		// Display a floating message regarding the modification
		BattleHUD.ShowFloatingText(target, Localization.GetString(4847), QueuedTextTriggers.Immediate);
	}
	#endregion
	
}
