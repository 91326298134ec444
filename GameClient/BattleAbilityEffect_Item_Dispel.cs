/*
 * Strips one random beneficial, dispellable status from an enemy the wielder damages.
 * OnDamageApplied accepts damage from effects of the same source character against another team,
 * skipping Headquarters abilities, and calls Activate with the hit target. ExecuteLogic collects
 * the candidates, removes one chosen from the battle's random source and shows floating text.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_Dispel : BattleAbilityEffect
{
    public BattleAbilityEffect_Item_Dispel()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnDamageApplied += OnDamageApplied;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnDamageApplied -= OnDamageApplied;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        List<StatusEffect> list = new List<StatusEffect>();
        foreach (StatusEffect effect in target.ActiveEffects)
        {
            // Negative effects and undispellable ones are left alone; only positive, dispellable
            // statuses become candidates.
            if (!effect.Data.IsNegative && effect.Data.IsDispellable)
            {
                list.Add(effect);
            }
        }

        // With no candidates, nothing is removed and no text is shown.
        if (list.Count <= 0)
        {
            return;
        }

        // The index is floor(random * count). A random value of 0.7 with three candidates gives
        // floor(2.1) = 2, which is the last candidate.
        target.RemoveEffect(list[Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * list.Count)]);

        BattleHUD.ShowFloatingText(target, Localization.GetString(4825), QueuedTextTriggers.OnVisualImpact);
    }

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (effect == null)
        {
            return;
        }

        if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Headquarters)
        {
            return;
        }

        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != effect.SourceCharacter)
        {
            return;
        }

        if (target == null)
        {
            return;
        }

        if (TeamId == target.TeamId)
        {
            return;
        }

        Activate(target, true, false);
    }
}
