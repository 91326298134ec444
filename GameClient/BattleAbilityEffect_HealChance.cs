/*
 * Keeps the Heal logic and roll and adds a "critical" floating sprite over the Source after the
 * health changes are shown.
 */
using UnityEngine;

public class BattleAbilityEffect_HealChance : BattleAbilityEffect_Heal
{
    public BattleAbilityEffect_HealChance()
    {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability)
    {
        if(Source == src && AbilityRef == ability && cachedRand <= _Chance)
        {
            for (int i = 0; i < cachedTargets.Count; i++)
            {
                if (AbilityRef.arrayPos.Count > 0)
                {
                    int res = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                    BattleManager.FindHealthChange(res, string.Empty);
                }
            }
            // The Source's floatingSprites counter is post-incremented, so successive sprites are
            // delayed by 0, 0.4 and 0.8 seconds and do not overlap.
            BattleText.FloatingSprite(Source, "critical", Source.floatingSprites++ * 0.4f);
        }
    }
}
