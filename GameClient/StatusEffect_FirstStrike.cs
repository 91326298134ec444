/*
 * Lowers the cost of its carrier's abilities by its stack count until the carrier completes a
 * non-passive ability. At that point it shows a floating message and removes itself. While it is
 * active, it refuses further copies of its type on the same target.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_FirstStrike : StatusEffect
{
    public StatusEffect_FirstStrike()
    {
    }

    public override void Init()
    {
        base.Init();
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnAbilityCostCheck_Modify += OnAbilityCostCheck_Modify;
        BattleEvents.OnAbilityComplete += OnAbilityComplete;   
    }

    public override void Remove()
    {
        base.Remove();
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnAbilityCostCheck_Modify -= OnAbilityCostCheck_Modify;
        BattleEvents.OnAbilityComplete -= OnAbilityComplete;
    }

    protected override string IconId()
    {
        return "iS36";
    }
    
    private void OnStatusEffectAdded(
        BattleStatusEffectModel model,
        ref bool cancelApplication)
    {
        if (model.Type != Data.Type)
            return;
        if (model.Target != Data.Target)
            return;
        // Any incoming copy of this type on the same target is refused outright, with no stack or
        // potency comparison.
        cancelApplication = true;
    }

    private void OnAbilityCostCheck_Modify(
        BattleAbility ability,
        ref int value)
    {
        if (ability == null)
            return;
        if (ability.SourceCharacter == null)
            return;
        if (ability.SourceCharacter != TargetCharacter)
            return;
        // Costs drop by Stacks and are floored at zero. A cost of 3 becomes 0 with 5 stacks and 1
        // with 2 stacks.
        value = Math.Max(0, value - Stacks);
    }

    private void OnAbilityComplete(
        BattleAbility ability,
        CharacterManager target,
        bool success)
    {
        if (ability == null)
            return;
        if (ability.SourceCharacter == null)
            return;
        if (ability.SourceCharacter != TargetCharacter)
            return;
        // Passive abilities leave the effect in place. Any other completed ability by the carrier
        // ends it.
        if (ability.Type == AbilityTypes.Passive)
            return;

        BattleHUD.ShowFloatingText(
            TargetCharacter,
            Localization.GetString(4831),
            QueuedTextTriggers.Immediate);
        TargetCharacter.RemoveEffect(this);
    }
}
