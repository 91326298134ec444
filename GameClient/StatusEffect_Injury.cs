/*
 * Cuts the healing its target receives by a Potency fraction for a number of rounds. Stacks count
 * down at each round end, and the effect removes itself at zero or when the target is defeated.
 * When another Injury reaches the same target, the longer duration is kept and the stronger
 * potency wins.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Injury : StatusEffect
{
    public StatusEffect_Injury()
    {
    }

    public override void Init()
    {
        base.Init();
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnHealAllocation += OnHealAllocation;
		BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
    }

    public override void Remove()
    {
        base.Remove();
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnHealAllocation -= OnHealAllocation;
		BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
		BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
    }

    protected override string IconId()
    {
        return "iS2";
    }

    private void OnRoundEndIn(int activeTeamId)
    {
        Stacks--;
        if (Stacks > 0)
            return;
        if (TargetCharacter == null)
            return;
        TargetCharacter.RemoveEffect(this);
    }

    private void OnHealAllocation(
        BattleAbilityEffect effect,
        CharacterManager target,
        string healType,
        ref float value)
    {
        if (TargetCharacter == null)
            return;
        if (TargetCharacter != target)
            return;
        // With 100 healing and Data.Potency 0.3, the target receives 70. A potency of 1 or more
        // yields 0 because of the floor.
        value = Mathf.Max(0, value - value * Data.Potency);
    }

	private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
	{
		if (model.Type != Data.Type)
			return;
		if (model.Target != Data.Target)
			return;
        Stacks = Math.Max(model.Stacks, Stacks);
        // The merged stack count is written back to the model, so a stronger replacement starts
        // with the longer duration. An equal or weaker potency is cancelled.
        model.Stacks = Stacks;
		if (model.Potency <= Potency)
		{
			cancelApplication = true;
			return;
		}
		TargetCharacter.RemoveEffect(this);
	}

	private void OnCharacterDefeated(
		CharacterManager character,
		BattleAbilityEffect source)
	{
		if (TargetCharacter == null)
			return;
		if (TargetCharacter != character)
			return;
		TargetCharacter.RemoveEffect(this);
	}
}
