/*
 * Collects the targets this effect is executed on and, when its own ability's visual impact event
 * fires, applies a Glare status to each of them and empties the list. Init subscribes to that
 * event and Remove unsubscribes, so the effect only reacts between those two calls.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// This efect increases the damage taken (Power) by a target
/// based on the character's own power. Usually targetted at the Opposition
/// </summary>
public class BattleAbilityEffect_Glare : BattleAbilityEffect
{
    List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        // Each initialisation starts with an empty queue, so no targets are left over from before
        // Init.
        targets.Clear();
        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();
        targets.Clear();
        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        // A target executed on more than once before the impact is queued only once, so it gets a
        // single Glare.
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

            // BaseValue is cast to int, which truncates: 2.9 becomes 2.
            character.ApplyEffect(this, EffectTypes.Glare, 5109, (int) BaseValue, 0, true, true, true, "iS68");
        }

        targets.Clear();
    }
}
