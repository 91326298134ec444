/*
 * Each round end, while the target passes HasStatusEffect(EffectTypes.BUFF, 0), this effect stuns
 * it with probability Potency. If that check fails, the effect removes itself. A repeat
 * application with the same source and ability replaces this one when its potency is higher and is
 * cancelled otherwise. The effect is also removed when its target is defeated.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_StunOnPoisonDamage : StatusEffect
{
	public StatusEffect_StunOnPoisonDamage()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnRoundEndIn += this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated += this.OnCharacterDefeated;
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnRoundEndIn -= this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated -= this.OnCharacterDefeated;
	}

	protected override string IconId()
	{
		return "iS0";
	}

	private void OnRoundEndIn(int AccountRefID)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		// Checked before the roll, so the effect ends at the first round end where the check
		// fails.
		if (!this.TargetCharacter.HasStatusEffect(EffectTypes.BUFF, 0))
		{
			this.TargetCharacter.RemoveEffect(this, null);
			return;
		}
		// The stun applies when the roll is at or below Potency; with Potency 0.3 a roll of 0.25
		// stuns and 0.4 does not.
		if (BattleManager.Instance.GetRandomFloat() > this.Potency)
		{
			return;
		}
		// The stun has no source effect; its arguments are passed as given.
		this.TargetCharacter.ApplyEffect(null, EffectTypes.STUN, 5095, 2, 0f, true, true, true, string.Empty, string.Empty);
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
		// A stronger incoming copy removes this one and leaves cancelApplication false so it
		// applies; equal or weaker copies are cancelled.
		if (model.Potency > this.Potency)
		{
			this.TargetCharacter.RemoveEffect(this, null);
			return;
		}
		cancelApplication = true;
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
