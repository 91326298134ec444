/*
 * Waits for the visual impact of its own ability and then applies a PercentHP effect to every
 * distinct target that ExecuteLogic gathered. The effect uses BaseValue truncated to an int and
 * the effect's Multiplier, and the list is emptied afterwards.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections.Generic;

public class BattleAbilityEffect_Bloodbath : BattleAbilityEffect
{
    private List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        this.targets.Clear();

        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();

        this.targets.Clear();

        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        if (this.targets.Contains(target))
            return;

        this.targets.Add(target);
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        // Unlike a handler that takes any impact, this one acts only on impacts from the ability
        // that owns this effect. Targets stay queued until that impact arrives.
        if (SourceAbility == null)
            return;

        if (SourceAbility != ability)
            return;

        if (this.targets.Count == 0)
            return;

        foreach (var item in this.targets)
        {
            // Entries that have become null, for example destroyed characters, are skipped rather
            // than stopping the loop.
            if (item == null)
                continue;

            item.ApplyEffect(this, EffectTypes.PercentHP, 5097, (int)BaseValue, Multiplier, false);
        }
        this.targets.Clear();
    }
}
