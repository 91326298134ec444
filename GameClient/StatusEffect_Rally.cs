/*
 * A status effect that cuts the damage its target takes by Potency times Stacks. It lasts until
 * the next round end or until its target or source is defeated. A repeat application from the same
 * source and ability is merged into this instance. Init subscribes four battle-event handlers and
 * Remove unsubscribes the same four, so a handler added to one must be added to the other or it
 * keeps firing after the effect is gone.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Rally : StatusEffect
{
	public StatusEffect_Rally()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnRoundEndIn += this.OnRoundEndIn;
		BattleEvents.OnDamageAllocation += this.OnDamageAllocation;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated += this.OnCharacterDefeated;
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnRoundEndIn -= this.OnRoundEndIn;
		BattleEvents.OnDamageAllocation -= this.OnDamageAllocation;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated -= this.OnCharacterDefeated;
	}

	protected override string IconId()
	{
		return "iS75";
	}

	private void OnRoundEndIn(int activeTeamId)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		// The round-end handler does not check activeTeamId, so the effect ends at whichever round
		// end comes first.
		this.TargetCharacter.RemoveEffect(this, null);
	}

	private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float value)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != target)
		{
			return;
		}
		// Example: value 100, Potency 0.1, Stacks 2 gives 100 - 100 * 0.2 = 80; nothing here
		// clamps the result if Potency times Stacks exceeds 1.
		value -= value * this.Potency * (float)this.Stacks;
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
		if (model.Source != this.Data.Source)
		{
			return;
		}
		if (model.SourceAbility != this.Data.SourceAbility)
		{
			return;
		}
		// Stack count and potency are each kept at the larger of the two independently, and the
		// incoming copy is cancelled so it is not applied.
		this.Stacks = Math.Max(model.Stacks, this.Stacks);
		this.Potency = Mathf.Max(model.Potency, this.Potency);
		cancelApplication = true;
	}

	private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
	{
		if (character == null)
		{
			return;
		}
		// Reacts to the defeat of the source as well as the target.
		if (character != this.TargetCharacter && character != this.SourceCharacter)
		{
			return;
		}
		// Runs when the source is defeated too, so TargetCharacter may be null here.
		if (this.TargetCharacter == null)
		{
			return;
		}
		this.TargetCharacter.RemoveEffect(this, null);
	}
}
