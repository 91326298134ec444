using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Each hit on its character, local or remote, applies an Enrage worth a quarter of base Power:
/// Power 200 gives 50.
/// </summary>
public class BattleAbilityEffect_Enrage_AnyDamage : BattleAbilityEffect
{
	public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		// Register battle listeners
		BattleEvents.OnDamageApplied += OnDamageApplied;
		BattleEvents.OnRemoteDamageApplied += OnRemoteDamageApplied;
	}

	public override void Remove()
	{
		base.Remove();

		// Clean up battle listeners
		BattleEvents.OnDamageApplied -= OnDamageApplied;
		BattleEvents.OnRemoteDamageApplied -= OnRemoteDamageApplied;
	}

	#region Event Handlers
	void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string type, float value)
	{
		// Make sure the source character is the target
		if(SourceCharacter == null)
			return;
		if(SourceCharacter != target)
			return;

		// Apply a power boost after taking damage
		SourceCharacter.ApplyEffect(this, EffectTypes.Enrage, 5106, 1, SourceCharacter.CachedCharacter.Power * 0.25f, false, true);
	}

	void OnRemoteDamageApplied(string source, int sourceLanguageId, CharacterManager target, float value)
	{
		// Make sure the source character is the target
		if(SourceCharacter == null)
			return;
		if(SourceCharacter != target)
			return;

		// Apply a power boost after taking damage
		SourceCharacter.ApplyEffect(this, EffectTypes.Enrage, 5106, 1, SourceCharacter.CachedCharacter.Power * 0.25f, false, true);
	}
	#endregion
}
