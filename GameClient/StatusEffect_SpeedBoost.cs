/*
 * Lowers the cost of the target's abilities by Stacks whenever a cost check runs. A repeat
 * application on the same target is cancelled and its stacks are added to this one. The effect is
 * used up when the target completes any ability that is not a channel, and is also removed when
 * the target is defeated.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_SpeedBoost : StatusEffect
{
	public StatusEffect_SpeedBoost()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnAbilityCostCheck_Modify += this.OnAbilityCostCheck_Modify;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
		BattleEvents.OnAbilityComplete += this.OnAbilityComplete;
		BattleEvents.OnCharacterDefeated += this.OnCharacterDefeated;
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnAbilityCostCheck_Modify -= this.OnAbilityCostCheck_Modify;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
		BattleEvents.OnAbilityComplete -= this.OnAbilityComplete;
		BattleEvents.OnCharacterDefeated -= this.OnCharacterDefeated;
	}

	protected override string IconId()
	{
		return "iS65";
	}

	private void OnAbilityCostCheck_Modify(BattleAbility ability, ref int value)
	{
		if (ability == null)
		{
			return;
		}
		if (ability.SourceCharacter == null)
		{
			return;
		}
		if (ability.SourceCharacter != this.TargetCharacter)
		{
			return;
		}
		// Example: a cost of 3 with Stacks 1 becomes 2; this handler does not stop the value going
		// below zero.
		value -= this.Stacks;
	}

	private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
	{
		if (model.Type != this.Data.Type)
		{
			return;
		}
		if (model.Target != this.Data.Target)
		{
			return;
		}
		cancelApplication = true;
		// Stacks add rather than taking a maximum: 2 existing plus 1 incoming gives 3.
		this.Stacks += model.Stacks;
	}

	private void OnAbilityComplete(BattleAbility ability, CharacterManager target, bool success)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (ability == null)
		{
			return;
		}
		if (ability.SourceCharacter != this.TargetCharacter)
		{
			return;
		}
		// Channel abilities leave the boost in place; any other completed ability removes it
		// whatever the success flag.
		if (ability.Type == AbilityTypes.CHANNEL)
		{
			return;
		}
		this.TargetCharacter.RemoveEffect(this, null);
	}

	private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != character)
		{
			return;
		}
		this.TargetCharacter.RemoveEffect(this, null);
	}
}
