using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// When its character dies, poisons each hit target once per turn, scaling with the dead
/// character's CurrentPower.
/// </summary>
public class BattleAbilityEffect_DischargePoison : BattleAbilityEffect
{
	private List<CharacterManager> targets = new List<CharacterManager>();

	public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		// Clear old data
		targets.Clear();

		// Register listeners
		BattleEvents.OnClientCharacterDefeated += OnClientCharacterDefeated;
		BattleEvents.OnTurnEndOut += OnTurnEndOut;
	}

	public override void Remove()
	{
		base.Remove();

		// Clean up old data
		targets.Clear();

		// Clean up listeners
		BattleEvents.OnClientCharacterDefeated -= OnClientCharacterDefeated;
		BattleEvents.OnTurnEndOut -= OnTurnEndOut;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		// Check if the target is already marked
		if(targets.Contains(target))
			return;

		// Make sure the source character exists
		if(SourceCharacter == null)
			return;
		
		// Apply poison
		target.ApplyEffect(this, EffectTypes.DOT, 5091, (int)BaseValue, (SourceCharacter.CachedCharacter.CurrentPower * Multiplier), true, true);
		
		// Mark the target
		targets.Add(target);
	}

	#region Event Handlers
	/// <summary>
	/// Triggers at most once, since happened is never reset here, and not when the player
	/// forfeited.
	/// </summary>
	void OnClientCharacterDefeated(CharacterManager character)
	{
		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Check if the defeated character is this one
		if(SourceCharacter != character)
			return;

		// Check if the player has forfeited
		if(BattleManager.Instance.PlayerForfeited == true)
			return;

		// Check if the death based logic has already triggered
		if(happened == true)
			return;
		happened = true;
		
		// Trigger other effects
		Activate(null);
	}

	void OnTurnEndOut()
	{
		// Clear marked targets
		targets.Clear();
	}
	#endregion
}
