/*
 * Hastes the wielder after each of its abilities. OnAbilityActivated calls Activate when the
 * activated ability's source character matches that of SourceAbility, and ExecuteLogic sets
 * happened. OnAbilityAnimationComplete then clears the flag, applies a Haste status and shows
 * floating text.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_SpeedBoost : BattleAbilityEffect
{
    public BattleAbilityEffect_Item_SpeedBoost()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityActivated += OnAbilityActivated;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityActivated -= OnAbilityActivated;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        happened = true;
    }
    
    private void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignore)
    {
        if (SourceAbility == null)
        {
            return;
        }

        if (SourceAbility.SourceCharacter == null)
        {
            return;
        }

        if (ability == null)
        {
            return;
        }

        // The owner is taken from SourceAbility rather than SourceCharacter. Unlike the other item
        // effects here, Headquarters abilities are not excluded.
        if (SourceAbility.SourceCharacter != ability.SourceCharacter)
        {
            return;
        }

        Activate(null, true, false);
    }

    private void OnAbilityAnimationComplete(BattleAbility ability)
    {
        if (!happened)
        {
            return;
        }

        happened = false;

        if (SourceCharacter == null)
        {
            return;
        }

        // (int)BaseValue truncates toward zero, so a BaseValue of 2.9 gives 2.
        SourceCharacter.ApplyEffect(this, EffectTypes.Haste, 5116, (int)BaseValue, 0);

        BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4799), QueuedTextTriggers.Immediate);
    }
}
