using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Can cancel any damage that would bring its character to 0 health or below, with no once-only
/// limit.
/// </summary>
public class BattleAbilityEffect_DraculasBlood : BattleAbilityEffect
{
	public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		// Subscribe to battle events
		BattleEvents.OnDamageAllocation += OnDamageAllocation;
	}

	public override void Remove()
	{
		base.Remove();

		// Clean up battle events
		BattleEvents.OnDamageAllocation -= OnDamageAllocation;
	}

	private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float amount)
	{
		// Make sure the source character is the target
		if(SourceCharacter == null)
			return;
		if(SourceCharacter != target)
			return;

		// Check if the damage would be lethal
		if(SourceCharacter.CachedCharacter.CurrentHealth - amount > 0f)
			return;
		
		// Make sure the character isn't silenced
		if(SourceCharacter.HasStatusEffect(EffectTypes.Silence))
			return;
		
		// Check if the effect happens
		if(WillExecute(target) == false)
			return;

		// Prevent death
		amount = 0f;
		// Reuses the same survival text as DefyDeath.
		BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4822), QueuedTextTriggers.OnVisualImpact);
	}
}
