/*
 * Splits BaseValue stacks of damage at random across the cached targets, and the last target
 * receives whatever remains. Activate resets the stack pool and target count for each use. Each
 * successful hit takes a random part of the pool. A failed hit also drains the pool at random and
 * shows a text instead of dealing damage.
 */
using UnityEngine;

public class BattleAbilityEffect_RandomDamage : BattleAbilityEffect {
    int stacksRemaining;
    int targetCount;

    /// <summary>
    /// Called when the status effect is first activated
    /// </summary>
    public override bool Activate(CharacterManager primaryTarget = null, bool resetTargets = true, bool cancelExecution = false) {
        this.stacksRemaining = (int)this.BaseValue;
        this.targetCount = 0;

        // cancelExecution is always passed as false, whatever the caller supplies.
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

        this.targetCount++;

        int damage = 0;
        // targetCount counts both hits and failures, so the last target in cachedTargets gets the
        // remainder.
        if (this.targetCount < this.cachedTargets.Count) {
            // Example: 10 stacks left and a random 0.5 give floor(0.5 * 9) + 1 = 5. With 1 stack
            // left this always gives 1.
            damage = Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * (this.stacksRemaining - 1)) + 1;
        }
        else {
            damage = this.stacksRemaining;
        }
        this.stacksRemaining -= damage;

        // Stacks become damage through Potency; for example, 5 stacks at Potency 4 deal 20.
        target.ApplyDamage(this, this.Potency * damage, QueuedTextTriggers.OnVisualImpact, false, string.Empty);
    }

    public override void ExecutionFailed(CharacterManager target) {
        base.ExecutionFailed(target);

        if (this.stacksRemaining <= 0)
            return;

        this.targetCount++;

        // A miss still burns floor(random * remaining) stacks; for example, 10 stacks and 0.3 burn
        // 3. Later targets then share a smaller pool.
        this.stacksRemaining -= Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * this.stacksRemaining);

        if (target == null)
            return;

        // The pool is already reduced before these checks, so a null or dead target still uses up
        // stacks.
        if (target.CachedCharacter.IsDead)
            return;

        BattleHUD.ShowFloatingText(target, Localization.GetString(4837), QueuedTextTriggers.OnVisualImpact);
    }
}
