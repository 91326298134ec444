using System.Collections.Generic;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// Steals one random dispellable buff from an enemy it damaged and grants a copy to its own
/// character after the ability animation ends.
/// </summary>
public class BattleAbilityEffect_Deadeye : BattleAbilityEffect
{
	private CharacterManager targetCharacter;
	/// <summary>
	/// Stolen buffs wait here until OnAbilityAnimationComplete, so the copy lands after the visuals
	/// of the hit instead of during them.
	/// </summary>
	private List<BattleStatusEffectModel> newEffects = new List<BattleStatusEffectModel>();

	public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);
		newEffects.Clear();
		targetCharacter = null;

		// Listen to battle events
		BattleEvents.OnDamageApplied += OnDamageApplied;
		BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
	}

	public override void Remove()
	{
		base.Remove();
		newEffects.Clear();
		targetCharacter = null;

		// Stop listening to battle events
		BattleEvents.OnDamageApplied -= OnDamageApplied;
		BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		// Make sure we have a target character
		if(targetCharacter == null)
			return;
		
		// Build a list of dispellable, non-negative effects on the target
		List<StatusEffect> statusEffects = new List<StatusEffect>();
		// Reads targetCharacter, which OnDamageApplied stores, not the target argument, because
		// Activate is called with null.
		foreach(StatusEffect effect in targetCharacter.ActiveEffects)
		{
			if(effect.Data.IsNegative == false && effect.Data.IsDispellable == true)
				statusEffects.Add(effect);
		}

		// Make sure we found at least one
		if(statusEffects.Count <= 0)
			return;

		// Find a random status effect from the buff list
		StatusEffect source = statusEffects[Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * statusEffects.Count)];

		// Create a status effect to apply
		BattleStatusEffectModel effectClone = source.Data.Duplicate();
		// The duplicate is retargeted at the thief and marked not yet activated, so it starts as a
		// fresh effect on the new owner.
		effectClone.Target = SourceCharacter.BattleCharacterGuid;
		effectClone.HasActivated = false;
		newEffects.Add(effectClone);

		// Trigger status effect removal
		targetCharacter.RemoveEffect(source);

		// Show floating text on the target
		BattleHUD.ShowFloatingText(targetCharacter, Localization.GetString(4846), QueuedTextTriggers.OnVisualImpact);
	}

	#region Event Handlers
	/// <summary>
	/// Fires on every damage event; only direct, non-counter damage by this character to an enemy
	/// starts a steal, and only when BaseValue is at least 1.
	/// </summary>
	void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
	{
		// Make sure the effect has a value
		if(BaseValue < 1f)
			return;

		// Make sure the effect exists
		if(effect == null)
			return;
		
		// Counter attacks don't trigger this effect
		if(effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.CounterAttack)
			return;

		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Make sure the ability used this character to activate
		if(SourceCharacter != effect.SourceCharacter)
			return;

		// Make sure the target exists
		if(target == null)
			return;

		// Make sure the target isn't an ally
		if(TeamId == target.TeamId)
			return;

		// Store the target and activate
		targetCharacter = target;
		Activate(null);
	}
	#endregion

	#region Delayed Logic Event Handlers
	void OnAbilityAnimationComplete(BattleAbility ability)
	{
		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		if(newEffects == null || newEffects.Count == 0)
			return;

		foreach(BattleStatusEffectModel model in newEffects)
			SourceCharacter.ApplyEffect(model);
		// Cleared after applying so a later animation end can't grant the same buffs twice.
		newEffects.Clear();
	}
	#endregion
}
