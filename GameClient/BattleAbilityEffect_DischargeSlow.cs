using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// When its character dies, marks targets and slows them all at turn end rather than at once.
/// </summary>
public class BattleAbilityEffect_DischargeSlow : BattleAbilityEffect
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

	/// <summary>
	/// Only records targets; the Slow is applied in OnTurnEndOut.
	/// </summary>
	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		// Check if the target is already marked
		if(targets.Contains(target))
			return;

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

	/// <summary>
	/// Targets that died or were destroyed before turn end are skipped, and the list is cleared
	/// either way so the next turn starts empty.
	/// </summary>
	void OnTurnEndOut()
	{
		// Cast a status effect per target saved
		if(targets.Count == 0)
			return;
		
		// Loop and cast
		foreach(CharacterManager target in targets)
		{
			// Make sure still exists
			if(target == null)
				continue;

			// Make sure the target is alive
			if(target.CachedCharacter.IsDead == true)
				continue;

			// Apply slow effect
			target.ApplyEffect(this, EffectTypes.Slow, 5092, (int)BaseValue, 0f, true);
		}

		// Clear stored targets
		targets.Clear();
	}
	#endregion
}
