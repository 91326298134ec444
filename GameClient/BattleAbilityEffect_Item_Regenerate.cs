/*
 * Heals the wielder by Potency at the start of each round while the effect is installed.
 * OnRoundStartIn calls Activate, and ExecuteLogic applies the heal.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;


public class BattleAbilityEffect_Item_Regenerate : BattleAbilityEffect
{
    public BattleAbilityEffect_Item_Regenerate()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnRoundStartIn += OnRoundStartIn;

    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnRoundStartIn -= OnRoundStartIn;
    }
    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        if (SourceCharacter == null)
        {
            return;
        }

        // The heal always goes to SourceCharacter and ignores the target argument, which is why
        // Activate is called with null.
        SourceCharacter.ApplyHeal(this, Potency, QueuedTextTriggers.Immediate, false);
    }

    private void OnRoundStartIn(int AccountRefID)
    {
        if (SourceCharacter == null)
        {
            return;
        }

        Activate(null, true, false);
    }
}
