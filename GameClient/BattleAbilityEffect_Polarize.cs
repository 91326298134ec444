/*
 * At the start of each round for its team, reapplies Aux_Polarize to the source character in one
 * of two randomly chosen modes and plays a burst effect on its spine bone. The round hook lives
 * from Init to Remove.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_Polarize : BattleAbilityEffect
{
    #region Main Methods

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
            return;

        // If GetRandomFloat returns values in [0, 1), this yields 0 or 1; for example, 0.7 gives
        // floor(1.4) = 1. The mode is passed as the effect's value and selects one of two string
        // arguments.
        int chaosMode = Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * 2);

        SourceCharacter.ApplyEffect(this, EffectTypes.Aux_Polarize, (int)BackEnd.BELocalizedResponses.SEApplied_Polarize, chaosMode, 1, false, false, true, chaosMode == 1 ? "iS50" : "iS61", string.Empty);

        BattleManager.LoadFX("Polarize_Bang", SourceCharacter.GetWorldObject(), "b_Spine_01");
    }
    #endregion

    #region Effect Handlers

    private void OnRoundStartIn(int teamId)
    {
        if (teamId == TeamId)
        {
            Activate(SourceCharacter);
        }
    }
    #endregion
}
