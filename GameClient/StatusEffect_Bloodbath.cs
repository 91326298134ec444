using System;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using Math = System.Math;

/// <summary>
/// Heals the target by Potency times each damage amount dealt by its team, expiring after Stacks
/// rounds or on defeat.
/// </summary>
public class StatusEffect_Bloodbath : StatusEffect
{
    public override void Init()
    {
        base.Init();

        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnDamageApplied += OnDamageApplied;
		BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnDamageApplied -= OnDamageApplied;
		BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
	}

	protected override string IconId()
    {
        return "iS66";
    }

	private void OnRoundEndIn(int activeTeamId)
    {
		// Every round end consumes a stack, regardless of which team was active.
		--Stacks;
		if (Stacks > 0)
        {
			return;
        }

		if (TargetCharacter == null)
        {
			return;
        }

		TargetCharacter.RemoveEffect(this);
	}

	private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
		if (effect == null)
        {
			return;
        }

		// Ignore damage from plugin hero abilities
		if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.PluginHeroAbility)
        {
			return;
        }

		// If the target character is no longer around, stop the search at this point. This stops the state from being given after death.
		if (TargetCharacter == null)
        {
			return;
        }

		// Only affects the team who got the buff
		if (effect.TeamId != TargetCharacter.TeamId)
        {
			return;
        }

		// A Potency of 0.2 on 150 damage heals 30.
		TargetCharacter.ApplyHeal(null, Potency * amount, QueuedTextTriggers.OnAbilityComplete, false, "bloodbath");
    }

	private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
		// Only bloodbaths of the same type, target, source and ability combine
		if (model.Type != Data.Type)
        {
			return;
        }
		if (model.Target != Data.Target)
        {
			return;
        }
		if (model.Source != Data.Source)
		{
			return;
		}
		if (model.SourceAbility != Data.SourceAbility)
        {
			return;
        }

		// At this point, we know we've received 2 bloodbaths from the same source. Take the highest stack count.
		Stacks = Math.Max(model.Stacks, Stacks);
		model.Stacks = Stacks;

		// On the other hand, take the higher potency.
		if (model.Potency > Potency)
        {
			// The weaker effect removes itself and the new one is applied, carrying the highest stack
			// count.
			TargetCharacter.RemoveEffect(this);
			return;
        }

		// Cancel the application of the new one
		cancelApplication = true;
	}

    private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
		if (TargetCharacter == null)
        {
			return;
        }
		if (TargetCharacter != character)
        {
			return;
        }
		TargetCharacter.RemoveEffect(this);
	}
}
