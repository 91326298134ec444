/*
 * Steals one random positive, dispellable, visible effect from the target and passes a copy to the
 * source. The copy is queued in newEffects and applied when an ability animation completes. If the
 * target has nothing to steal and BaseValue is above 0, the effect instead deals Potency damage to
 * a living target and heals the source by Potency.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleAbilityEffect_Scavenge : BattleAbilityEffect
{
    /// <summary>
    /// Holds copies taken in ExecuteLogic until the next ability animation completion applies them
    /// to the source.
    /// </summary>
    private List<TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleStatusEffectModel> newEffects = new List<TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleStatusEffectModel>();

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        if (target == null)
            return;

        Debug.LogFormat("Executing logic for scavenge with target [{0}]", target.CachedCharacter.GetName());

        if (SourceCharacter == null)
            return;

        List<StatusEffect> availableEffects = new List<StatusEffect>();

        if (target.ActiveEffects != null && target.ActiveEffects.Count > 0) {
            foreach (StatusEffect effect in target.ActiveEffects) {
                // Only positive, dispellable, visible effects can be stolen.
                if (effect.Data.IsNegative || !effect.Data.IsDispellable || !effect.Data.IsVisible)
                    continue;

                availableEffects.Add(effect);
            }
        }

        if (availableEffects.Count <= 0) {
            if (this.BaseValue > 0) {
                if (!target.CachedCharacter.IsDead) {
                    target.ApplyDamage(
                        this,
                        this.Potency,
                        QueuedTextTriggers.OnVisualImpact,
                        false,
                        string.Empty);
                }

                if (SourceCharacter != null) {
                    SourceCharacter.ApplyHeal(
                        this,
                        this.Potency,
                        QueuedTextTriggers.OnVisualImpact,
                        false,
                        string.Empty);
                }
            }

            return;
        }

        // Index is floor(random * count); for example, 3 candidates and 0.7 pick index 2.
        StatusEffect effectToRemove = availableEffects[Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * availableEffects.Count)];

        if (effectToRemove != null) {
            // The copy is pointed at the source and its HasActivated flag is cleared; the original
            // is removed from the target at once.
            var newEffect = effectToRemove.Data.Duplicate();
            newEffect.Target = SourceCharacter.BattleCharacterGuid;
			newEffect.HasActivated = false;

            newEffects.Add(newEffect);

            target.RemoveEffect(effectToRemove);

            BattleHUD.ShowFloatingText(
                target,
                Localization.GetString(4846),
                QueuedTextTriggers.OnVisualImpact);
        }
    }

    /// <summary>
    /// Every ability's completion empties the queue, not only that of SourceAbility.
    /// </summary>
    void OnAbilityAnimationComplete(BattleAbility ability) {
        if (SourceCharacter == null)
            return;

        if (newEffects == null || newEffects.Count == 0)
            return;

        foreach(var effect in this.newEffects) {
            SourceCharacter.ApplyEffect(effect);
        }
        // Cleared after applying, so no copy is applied twice.
        this.newEffects.Clear();
    }
}
