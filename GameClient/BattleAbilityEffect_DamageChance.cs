/*
 * Keeps the damage logic of its base but replaces the feedback. AffectTarget doesn't call the
 * base, so a failed roll shows nothing. A successful roll looks up health changes, shows a
 * "critical" sprite over the source and shakes the camera.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_DamageChance : BattleAbilityEffect_Damage
{
    public BattleAbilityEffect_DamageChance()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
    }

    public override void PerformLogic(CharacterManager src, BattleAbility ability)
    {
        base.PerformLogic(src, ability);
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability)
    {
        if (Source == src && AbilityRef == ability)
        {
            if (cachedRand <= _Chance)
            {
                for (int i = 0; i < cachedTargets.Count; i++)
                {
                    if (AbilityRef.arrayPos.Count > 0)
                    {
                        int index = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                        BattleManager.FindHealthChange(index);
                    }
                }

                // The counter is read and then incremented, so each new sprite on the source is
                // offset 0.4 further. For example, a counter of 2 gives a 0.8 offset and leaves
                // the counter at 3.
                BattleText.FloatingSprite(Source, "critical", (Source.floatingSprites++) * 0.4f);
                CameraShake.ShakeCamera();
            }
        }
    }
}
