/*
 * Queues each distinct target it executes on. When this effect's own ability reaches its visual
 * impact, every queued character gets an Immunity status whose value is BaseValue truncated to
 * int, and the queue is cleared. Impact events from other abilities are ignored, as are events
 * that arrive with nothing queued.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// This effect makes its target immune to all negative status effects whenever they are cast from this source.
/// </summary>
public class BattleAbilityEffect_Immunized : BattleAbilityEffect
{

    List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();
        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        // If one target is executed on twice before the impact, the second call is dropped, so
        // each target gets one Immunity.
        if (targets.Contains(target))
            return;

        targets.Add(target);
    }

    void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (SourceAbility == null)
            return;

        if (SourceAbility != ability)
            return;

        if (targets.Count == 0)
            return;

        foreach (var character in targets)
        {
            if (character == null)
                continue;

            character.ApplyEffect(this, TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Immunity, 5113, (int) BaseValue, 0, false, true, true);
        }

        targets.Clear();
    }
}
