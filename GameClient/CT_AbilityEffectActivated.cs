/*
 * Fires this trigger when a battle ability effect activates and its source character, effect ID
 * and source ability ID all match this module's settings, handing on the effect's cached targets.
 * The event handler is attached in OnLoad and detached in OnUnload.
 */
using UnityEngine;

public class CT_AbilityEffectActivated : CT_BaseTrigger
{
    public int AbilityEffectId = 0;
    public int SourceAbilityId = 0;

    public override void OnLoad()
    {
        base.OnLoad();
        TriggerType = CineModTrigger.AbilityEffectActivated;
        BattleEvents.OnAbilityEffectActivated += OnAbilityEffectActivated;
    }

    public override void OnUnload()
    {
        base.OnUnload();
        BattleEvents.OnAbilityEffectActivated -= OnAbilityEffectActivated;
    }

    void OnAbilityEffectActivated(BattleAbilityEffect battleAbilityEffect, CharacterManager target, ref bool value)
    {
        if (battleAbilityEffect == null)
        {
            return;
        }

        if (Source != battleAbilityEffect.SourceCharacter)
        {
            return;
        }

        if (AbilityEffectId != battleAbilityEffect.EffectId)
        {
            return;
        }

        if (battleAbilityEffect.SourceAbility.AbilityData.ID != SourceAbilityId)
        {
            return;
        }

        // Passes every cached target of the effect, not just the single target the event supplies.
        Trigger(battleAbilityEffect.cachedTargets);
    }
}
