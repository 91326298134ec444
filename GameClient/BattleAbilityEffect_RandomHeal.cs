using UnityEngine;

/// <summary>
/// Spends a random share of BaseValue heal units on each injured target.
/// </summary>
public class BattleAbilityEffect_RandomHeal : BattleAbilityEffect {
    int stacksRemaining;

    /// <summary>
    /// Called when the status effect is first activated
    /// </summary>
    public override bool Activate(CharacterManager primaryTarget = null, bool resetTargets = true, bool cancelExecution = false) {
        this.stacksRemaining = (int)this.BaseValue;

        return base.Activate(primaryTarget, resetTargets, false);
    }

    /// <summary>
    /// Called when the status effect executes on the target
    /// </summary>
    public override void ExecuteLogic(CharacterManager target) {
        base.ExecuteLogic(target);

        if (target == null)
            return;

        if (this.stacksRemaining <= 0)
            return;

        // Targets with no missing health (HealthMod 0 or above) are skipped and use up no units.
        if (target.CachedCharacter.HealthMod >= 0)
            return; 

        // The share can be 0. For example, with 10 units and a roll of 0.35, 3 units are healed
        // and 7 remain; each unit is worth Potency.
        int heal = Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * this.stacksRemaining);
        this.stacksRemaining -= heal;

        target.ApplyHeal(this, this.Potency * heal, QueuedTextTriggers.OnVisualImpact, false, string.Empty);
    }
}
