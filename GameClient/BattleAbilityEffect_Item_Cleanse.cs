/*
 * At every round start the owner is activated, and ExecuteLogic removes one random negative,
 * dispellable status effect from it, then shows floating text. Nothing happens if the owner is
 * missing, dead, or has no such effect.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Item_Cleanse : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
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
            return;

        if (SourceCharacter.CachedCharacter.IsDead)
            return;

        // Candidates are gathered first and removed after the loop, so ActiveEffects is not
        // changed while it is being enumerated.
        List<StatusEffect> negs = new List<StatusEffect>();
        foreach (StatusEffect se in SourceCharacter.ActiveEffects)
        {
            if (se.Data.IsNegative && se.Data.IsDispellable)
            {
                negs.Add(se);
            }
        }

        if (negs.Count <= 0)
            return;

        // The index is floor(random × count): with three candidates, a roll of 0.5 picks index 1.
        SourceCharacter.RemoveEffect(negs[UnityEngine.Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * negs.Count)]);
        BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4818), QueuedTextTriggers.Immediate);
    }

    void OnRoundStartIn(int AccountRefID)
    {
        if (SourceCharacter == null)
            return;

        Activate(SourceCharacter);
    }
}
