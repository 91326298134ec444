using UnityEngine;

public class BattleAbilityEffect_Freeze : BattleAbilityEffect_ApplyEffectOnDmgTaken
{
    public BattleAbilityEffect_Freeze()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        effectToApply = "Freeze";
    }
}
