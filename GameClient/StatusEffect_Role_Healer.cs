/*
 * Makes heals received by its target 1.5 times stronger when its team's role is Healer. It also
 * heals the target at the end of its own team's rounds. When alliance boost 2 is active, every
 * heal landing on the target adds a shield worth half the amount. A new effect of the same type on
 * the same target removes this one rather than being cancelled.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Role_Healer : StatusEffect
{
	public StatusEffect_Role_Healer()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnHealAllocation += this.OnHealAllocation;
		BattleEvents.OnHealApplied += this.OnHealApplied;
		BattleEvents.OnRoundEndIn += this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnHealAllocation -= this.OnHealAllocation;
		BattleEvents.OnHealApplied -= this.OnHealApplied;
		BattleEvents.OnRoundEndIn -= this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
	}

	protected override string IconId()
	{
		return "iS59";
	}

	private void OnHealAllocation(BattleAbilityEffect effect, CharacterManager target, string healType, ref float amount)
	{
		if (effect == null)
		{
			return;
		}
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != target)
		{
			return;
		}
		// Only the target's own heals are scaled, and only when a source effect is present.
		if (this.TargetCharacter.CachedAccount.Team.Role != TeamRoles.Healer)
		{
			return;
		}
		amount *= 1.5f;
	}

	private void OnHealApplied(BattleAbilityEffect effect, CharacterManager target, string healType, float amount)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != target)
		{
			return;
		}
		if (!Account.HasActiveAllianceBoost(2))
		{
			return;
		}
		// Example: a heal of 75 grants a shield of FloorToInt(37.5) = 37.
		this.TargetCharacter.ApplyEffect(null, EffectTypes.SHIELD, 5150, Mathf.FloorToInt(amount / 2f), 0f, false, true, true, "iS54", "AllyShield");
	}

	private void OnRoundEndIn(int AccountRefID)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		// The round-end argument is compared with the target's TeamId, so the heal fires only on
		// its team's round end.
		if (AccountRefID != this.TargetCharacter.TeamId)
		{
			return;
		}
		// Example: Health 1000, Stacks 2 and Potency 0.03 heal 60 per round.
		this.TargetCharacter.ApplyHeal(null, (float)this.TargetCharacter.CachedCharacter.Health * (float)this.Stacks * this.Potency, QueuedTextTriggers.Immediate, false, "healer_role");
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
		this.TargetCharacter.RemoveEffect(this, null);
	}
}
