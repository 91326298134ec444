/*
 * Makes its source character ignore a fixed set of status effect types and Pull or Push effects.
 * It answers two cancellable battle events and sets their ref flags when the character it owns is
 * the one affected. Subscriptions are added in Init and must be removed in Remove.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class BattleAbilityEffect_Boss : BattleAbilityEffect
{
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

    /// <summary>
    /// Setting cancelApplication to true tells the event raiser not to apply the status effect, so
    /// the effect never reaches this character.
    /// </summary>
    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (this.SourceCharacter == null)
            return;

        // Effects aimed at other characters pass through untouched; the match uses the battle
        // GUID, not the character template.
        if (model.Target != this.SourceCharacter.BattleCharacterGuid)
            return;

        // Only the eight types listed here are blocked; any other type returns early and is
        // applied normally.
        if (model.Type != EffectTypes.EnterWall &&
            model.Type != EffectTypes.ConditionImmunityB &&
            model.Type != EffectTypes.Condition &&
            model.Type != EffectTypes.Invulnerable &&
            model.Type != EffectTypes.Swap &&
            model.Type != EffectTypes.StatusImmunityD &&
            model.Type != EffectTypes.MitigationDown &&
            model.Type != EffectTypes.Luchador)
            return;

        cancelApplication = true;

        // The notice is queued for the visual impact so it appears with the hit, not before it.
        BattleHUD.ShowFloatingText(this.SourceCharacter, Localization.GetString(4833), QueuedTextTriggers.OnVisualImpact);
    }

    /// <summary>
    /// Stops displacement: when this character is the primary target of a Pull or Push effect,
    /// execution is cancelled, while other effect types still run.
    /// </summary>
    private void OnAbilityEffectActivated(BattleAbilityEffect effect, CharacterManager primaryTarget, ref bool cancelExecution)
    {
        if (this.SourceCharacter == null)
            return;

        if (this.SourceCharacter != primaryTarget)
            return;

        if (effect == null)
            return;


        if (effect.EffectType == EffectTypes.Pull || effect.EffectType == EffectTypes.Push)
        {
            cancelExecution = true;
        }
    }
}
