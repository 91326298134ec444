using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Deals damage equal to the current health of the living enemy with the lowest health.
/// </summary>
public class BattleAbilityEffect_Execute_LowestHP : BattleAbilityEffect
{
	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);
		
		// Find the enemy with the lowest health
		CharacterManager closest = null;
		// On a tie the earliest character in the list is kept, since equal health does not replace
		// it.
		foreach(CharacterManager character in BattleManager.Instance.CharacterManagers)
		{
			// Skip same team
			if(character.TeamId == TeamId)
				continue;
			
			// Skip dead
			if(character.CachedCharacter.IsDead == true)
				continue;
			
			// Check if lower HP
			if(closest != null && closest.CachedCharacter.CurrentHealth <= character.CachedCharacter.CurrentHealth)
				continue;
			
			// Store the target as the lowest
			closest = character;
		}

		// Make sure we found a target
		if(closest == null)
			return;

		// Apply damage to the target
		closest.ApplyDamage(this, closest.CachedCharacter.CurrentHealth, QueuedTextTriggers.OnVisualImpact, true);
		// The damage and the text are both queued for the visual impact, so they show together.
		BattleHUD.ShowFloatingText(closest, Localization.GetString(4830), QueuedTextTriggers.OnVisualImpact);
	}
}
