/*
 * Applies a VoidLink effect to each target immediately. It activates once more when its own source
 * character is reported defeated, unless the player forfeited.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_VoidTether : BattleAbilityEffect
{
	public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		BattleEvents.OnClientCharacterDefeated += OnClientCharacterDefeated;
	}

	public override void Remove()
	{
		base.Remove();

		BattleEvents.OnClientCharacterDefeated -= OnClientCharacterDefeated;
	}

	public override void ExecuteLogic(CharacterManager target)
	{
		base.ExecuteLogic(target);

		if (target == null)
			return;

		target.ApplyEffect(this, EffectTypes.VoidLink, 5148, (int)BaseValue, Multiplier, false, true, true, string.Empty, string.Empty);
	}

	private void OnClientCharacterDefeated(CharacterManager character)
	{
		if (SourceCharacter == null)
			return;
		if (SourceCharacter != character)
			return;
		if (BattleManager.Instance.PlayerForfeited)
			return;
		// happened is inherited state. Setting it before Activate makes the defeat activation run
		// at most once per effect instance.
		if (happened)
			return;

		happened = true;

		Activate(null, true, false);
	}
}
