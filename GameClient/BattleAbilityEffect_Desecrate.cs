using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// While its living, unsilenced character stands, it reduces heals on enemies and cancels their
/// revives.
/// </summary>
public class BattleAbilityEffect_Desecrate : BattleAbilityEffect
{
	public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		// Listen for incoming heals & revives
		BattleEvents.OnHealAllocation += OnHealAllocation;
		BattleEvents.OnCharacterReviveRequested += OnCharacterReviveRequested;
	}

	public override void Remove()
	{
		base.Remove();

		// Clean up battle listeners
		BattleEvents.OnHealAllocation -= OnHealAllocation;
		BattleEvents.OnCharacterReviveRequested -= OnCharacterReviveRequested;
	}

	#region Event Handlers
	/// <summary>
	/// Cuts enemy heals by Multiplier: Multiplier 0.5 turns 200 into 100; a Multiplier of 1 blocks
	/// the heal, and above 1 makes the amount negative.
	/// </summary>
	void OnHealAllocation(BattleAbilityEffect effect, CharacterManager target, string healType, ref float amount)
	{
		// Make sure the effect has a value
		if(BaseValue < 1f)
			return;

		// Make sure the effect exists
		if(effect == null)
			return;

		// Make sure the target exists
		if(target == null)
			return;

		// Make sure the target isn't an ally
		if(target.TeamId == TeamId)
			return;

		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Make sure the source character is alive
		if(SourceCharacter.CachedCharacter.IsDead == true)
			return;

		// Check if the source is null or HasStatusEffect, if so prevent from working
		if(SourceCharacter == null || SourceCharacter.HasStatusEffect(EffectTypes.Silence))
			return;

		// Reduce the heal amount
		amount = amount - (amount * Multiplier);
	}

	/// <summary>
	/// Unlike heals, revives are blocked whatever BaseValue is.
	/// </summary>
	void OnCharacterReviveRequested(CharacterManager target, ref bool cancelApplication)
	{
		// Make sure the target exists
		if(target == null)
			return;

		// Make sure the target isn't an ally
		if(target.TeamId == TeamId)
			return;

		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Make sure the source character is alive
		if(SourceCharacter.CachedCharacter.IsDead == true)
			return;

		// Check if the source is null or HasStatusEffect, if so prevent from working
		if(SourceCharacter == null || SourceCharacter.HasStatusEffect(EffectTypes.Silence))
			return;

		// Block the revive
		cancelApplication = true;
		BattleHUD.ShowFloatingText(target, Localization.GetString(4823), QueuedTextTriggers.Immediate);
	}
	#endregion
}
