using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Whenever the source activates an ability, targeted or not, it marks every one of the source's
/// active abilities as cast this round. Init adds both handlers and OnDestroy removes them.
/// </summary>
public class BattleAbilityEffect_Dominion : BattleAbilityEffect
{

    public BattleAbilityEffect_Dominion()
    {

    }


    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
    }

    public void OnAbilityActivated(CharacterManager src, BattleAbility ability)
    {
        if (src == Source)
        {
            foreach (BattleAbility ab in Source.ActiveAbilities)
            {
                // This marks every ability, not only the one that was activated.
                ab.CastThisRound = true;
            }
        }
    }

    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        OnAbilityActivated(src, ability);
    }

    public void OnDestroy()
    {
        bm.OnAbilityActivated -= OnAbilityActivated;
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
    }
}
