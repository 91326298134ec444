using System.Collections.Generic;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// Lets its character survive one lethal hit at 1 health, then blocks further damage and clears
/// visible dispellable debuffs.
/// </summary>
public class BattleAbilityEffect_DefyDeath : BattleAbilityEffect
{
	/// <summary>
	/// When true, debuff removal waits for the next visual impact so it shows after a skill's hit
	/// lands.
	/// </summary>
	private bool triggerOnImpact = false;

	public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);
		triggerOnImpact = false;

		// Register battle listeners
		BattleEvents.OnTurnEndOut += OnTurnEndOut;
		BattleEvents.OnAbilityActivated += OnAbilityActivated;
		BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
		BattleEvents.OnDamageAllocation += OnDamageAllocation;
		BattleEvents.OnDamageApplied += OnDamageApplied;
		BattleEvents.OnVisualImpact += OnVisualImpact;
	}

	public override void Remove()
	{
		base.Remove();
		triggerOnImpact = false;

		// Clean up battle listeners
		BattleEvents.OnTurnEndOut -= OnTurnEndOut;
		BattleEvents.OnAbilityActivated -= OnAbilityActivated;
		BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
		BattleEvents.OnDamageAllocation -= OnDamageAllocation;
		BattleEvents.OnDamageApplied -= OnDamageApplied;
		BattleEvents.OnVisualImpact -= OnVisualImpact;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		// Check if the effect has already happened
		if(happened)
			return;
		// Set before anything else so the damage and impact handlers below treat the character as
		// protected from here on.
		happened = true;

		// Mark the character so this can't happen again
		SourceCharacter.ApplyEffect(this, EffectTypes.CantRevive, 5104, 1, 0f, false, false, false);

		// Leave the character at 1 health
		SourceCharacter.CachedCharacter.HealthMod = (SourceCharacter.CachedCharacter.Health - 1) * -1;
		BattleEvents.CharacterHealthModified(SourceCharacter);

		// Handle delay logic
		if(triggerOnImpact == true)
			return;

		// Handle removal of debuffs
		TriggerEffect();
	}

	#region Private Methods
	void TriggerEffect()
	{
		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Build a list of visible, negative, dispellable effects on the character
		List<StatusEffect> statusEffects = new List<StatusEffect>();
		foreach(StatusEffect effect in SourceCharacter.ActiveEffects)
		{
			// Shielded, InjuryReduction and Charge are kept even when they count as negative and
			// dispellable.
			if(effect.Data.IsNegative == true && effect.Data.IsDispellable == true && effect.Data.IsVisible == true && effect.Data.Type != EffectTypes.Shielded && effect.Data.Type != EffectTypes.InjuryReduction && effect.Data.Type != EffectTypes.Charge)
				statusEffects.Add(effect);
		}

		// Trigger status effect removal
		for(int i = 0; i < statusEffects.Count; i++)
			SourceCharacter.RemoveEffect(statusEffects[i]);

		// If this is a 1 star effect, give an evade
		if(BaseValue == 1f)
			SourceCharacter.ApplyEffect(null, EffectTypes.Evade, 5084, 2, 0f, false, true, true);

		// Show floating text on the character
		BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4822), QueuedTextTriggers.Immediate);
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// happened is reset at turn end and at each ability start and finish, so the protection lasts
	/// only through the action that triggered it.
	/// </summary>
	void OnTurnEndOut()
	{
		// Reset states
		happened = false;
		triggerOnImpact = false;
	}

	void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
	{
		// Allow effect to trigger
		happened = false;
		triggerOnImpact = false;
	}

	void OnAbilityAnimationComplete(BattleAbility ability)
	{
		// Allow effect to trigger
		happened = false;
		triggerOnImpact = false;
	}

	void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
		// Check if the effect has happened
		if(!happened)
			return;

		// Check if on impact effect should trigger
		if(triggerOnImpact == false)
			return;
		triggerOnImpact = false;

		// Handle removal of debuffs
		TriggerEffect();
	}

	/// <summary>
	/// While triggered, all damage aimed at this character is zeroed, unless the player forfeited,
	/// so forfeiting can still end the fight.
	/// </summary>
	void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
	{
		// Check if the effect has happened
		if(!happened)
			return;

		// Make sure the target exists
		if(target == null)
			return;

		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Make sure this character is the target
		if(SourceCharacter != target)
			return;

		// Check if the player has forfeited
		if(BattleManager.Instance.PlayerForfeited == true)
			return;

		// Block further damage
		damage = 0;
	}

	void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float damage)
	{
		// Keep the character at 1 health once triggered
		if(happened)
			SourceCharacter.CachedCharacter.HealthMod = ((SourceCharacter.CachedCharacter.Health - 1)) * -1;

		// Make sure the target exists
		if(target == null)
			return;

		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Make sure this character is the target
		if(SourceCharacter != target)
			return;

		// Checks if they're dead
		if(SourceCharacter.CachedCharacter.IsDead == false)
			return;

		// Make sure the effect hasn't been used already
		if(SourceCharacter.HasStatusEffect(EffectTypes.CantRevive))
			return;

		// Check if the player has forfeited
		if(BattleManager.Instance.PlayerForfeited == true)
			return;

		// Check type of ability, if its a skill use delay logic to show logic after impact
		triggerOnImpact = effect != null && effect.SourceAbility != null && effect.SourceAbility.AbilityData.AbilityType == AbilityTypes.Skill;
		
		// Handle effect execution
		Activate(null);
	}

	/// <summary>
	/// Would cancel new visible dispellable debuffs once triggered; it is subscribed to no event in
	/// Init.
	/// </summary>
	void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
	{
		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Check if its for this character
		if(model.Target != SourceCharacter.BattleCharacterGuid)
			return;

		// Check that this ability has activated
		if(happened == false)
			return;

		// Check if the status effect is negative
		if(model.IsNegative == false || model.IsVisible == false || model.IsDispellable == false)
			return;

		// Prevent the effect from being applied
		cancelApplication = true;
	}
	#endregion
}
