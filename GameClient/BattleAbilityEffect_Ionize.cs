/*
 * Queues the distinct targets it executes on. When its own ability's visual impact event fires, it
 * applies ElementalImbalance to each of them, passing BaseValue truncated to int together with
 * Multiplier, then empties the queue. Impact events from other abilities are ignored, and after
 * Remove no further impacts are handled.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// This effect seals the use of a specific element for the target until the end of the round.
/// </summary>
public class BattleAbilityEffect_Ionize : BattleAbilityEffect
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

        // A target executed on twice before the impact is queued only once.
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

            character.ApplyEffect(this, TorlaNex.MightAndMayhem.Client.Models.EffectTypes.ElementalImbalance, 5114, (int)BaseValue, Multiplier, false, true, true);
        }

        targets.Clear();
    }
}
