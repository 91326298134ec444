/*
 * Counts down Stacks at each round end and, once the count reaches zero, tries to revive its
 * target. The revive restores the target's max health scaled by the average health ratio of its
 * active, living teammates. A repeat application on the same target is cancelled and keeps the
 * shorter countdown. Any revive of the target, this one included, removes the effect through
 * OnCharacterRevived.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_RegrowHead : StatusEffect
{
	public StatusEffect_RegrowHead()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnRoundEndIn += this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
		BattleEvents.OnCharacterRevived += this.OnCharacterRevived;
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnRoundEndIn -= this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
		BattleEvents.OnCharacterRevived -= this.OnCharacterRevived;
	}

	protected override string IconId()
	{
		return "iS11";
	}

	private void OnRoundEndIn(int activeTeamId)
	{
		// The count drops at every round end, whichever team's, so with Stacks 1 the revive is
		// tried at the first round end.
		this.Stacks--;
		if (this.Stacks > 0)
		{
			return;
		}
		if (this.TargetCharacter == null)
		{
			return;
		}
		float healthRatioSum = 0f;
		float aliveCount = 0f;
		foreach (BattleCharacterModel battleCharacterModel in this.TargetCharacter.CachedAccount.Team.Characters)
		{
			if (battleCharacterModel.IsActive && !battleCharacterModel.IsDead)
			{
				aliveCount += 1f;
				healthRatioSum += battleCharacterModel.CurrentHealthRatio;
			}
		}
		// With no active, living teammate nothing happens and the effect stays, retrying at later
		// round ends with Stacks at or below zero.
		if (aliveCount <= 0f)
		{
			return;
		}
		float averageHealthRatio = healthRatioSum / aliveCount;
		// Example: Health 1000 with living teammates at ratios 0.5 and 0.9 gives an average of
		// 0.7, a revive for 700. The FX plays only when ApplyRevive returns true.
		if (this.TargetCharacter.ApplyRevive(null, (float)this.TargetCharacter.CachedCharacter.Health * averageHealthRatio, 1.33f, true))
		{
			BattleManager.LoadFX("RegrowHead", this.TargetCharacter.GetWorldObject(), "b_Origin", string.Empty);
		}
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
		// Keeps the smaller remaining count, so reapplying can shorten the wait but never extend
		// it.
		this.Stacks = Math.Min(model.Stacks, this.Stacks);
	}

	private void OnCharacterRevived(CharacterManager character)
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
