/*
 * Gives the source character two immunities through cancellable battle events. OnStatusEffectAdded
 * vetoes four status effect types aimed at the source and shows an immunity floating text.
 * OnAbilityEffectActivated vetoes Execute and Instakill effects whose primary target is the
 * source. Both handlers are subscribed in Init, unsubscribed in Remove, and do nothing while
 * SourceCharacter is null.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class BattleAbilityEffect_Miniboss : BattleAbilityEffect
{
    #region Main Methods

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnAbilityEffectActivated += OnAbilityEffectActivated;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnAbilityEffectActivated -= OnAbilityEffectActivated;
    }

    #endregion

    #region Event Handlers

    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (SourceCharacter == null)
            return;

        // Status models identify their target by guid, so the match is made against the source's
        // BattleCharacterGuid rather than the manager.
        if (model.Target != SourceCharacter.BattleCharacterGuid)
            return;

        if (model.Type != EffectTypes.Object_Destroy
            && model.Type != EffectTypes.Resurrect_Advance
            && model.Type != EffectTypes.StatusEffect_Pull
            && model.Type != EffectTypes.Aux_Knockback)
            return;

        // Setting the ref flag tells the raiser not to apply the effect. The flag is never set
        // back to false here, so vetoes from other listeners stand.
        cancelApplication = true;

        BattleHUD.ShowFloatingText
        (
            SourceCharacter,
            Localization.GetString(LocalizationElements.SE_MinibossImmunity),
            QueuedTextTriggers.OnVisualImpact
        );
    }

    private void OnAbilityEffectActivated(BattleAbilityEffect effect, CharacterManager primaryTarget, ref bool cancelExecution)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != primaryTarget)
            return;

        if (effect == null)
            return;

        if (effect.EffectType == EffectTypes.Damage_Execute || effect.EffectType == EffectTypes.Damage_Instakill)
            cancelExecution = true;
    }
    #endregion
}
