/*
 * Works like the executed-logic trigger but listens for ability effect logic that failed on a
 * target, firing only when the effect's source character, effect ID and source ability ID match
 * this module. The handler is hooked up in OnLoad and released in OnUnload.
 */
using System.Collections.Generic;
using UnityEngine;

public class CT_AbilityEffectLogicFailed : CT_BaseTrigger
{
    public int AbilityEffectId = 0;
    public int SourceAbilityId = 0;

    public override void OnLoad()
    {
        base.OnLoad();
        TriggerType = CineModTrigger.AbilityEffectLogicFailed;
        BattleEvents.OnAbilityEffectLogicFailed += OnAbilityEffectLogicFailed;
    }

    public override void OnUnload()
    {
        base.OnUnload();
        BattleEvents.OnAbilityEffectLogicFailed -= OnAbilityEffectLogicFailed;
    }

    void OnAbilityEffectLogicFailed(BattleAbilityEffect battleAbilityEffect, CharacterManager target)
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

        Trigger(new List<CharacterManager>() { target });
    }
}
