/*
 * Gives the wielder one random status each time it activates a non-Headquarters ability.
 * OnAbilityActivated activates on the source character, and ExecuteLogic sets happened. The next
 * OnVisualImpact clears the flag and applies one of seven outcomes picked from the battle's random
 * source. Several outcomes scale their value with the wielder's Power.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_RandomPos : BattleAbilityEffect
{
    public BattleAbilityEffect_Item_RandomPos()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityActivated += OnAbilityActivated;
        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityActivated -= OnAbilityActivated;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        happened = true;
    }

    private void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
    {
        if (ability == null)
        {
            return;
        }

        if (ability.SourceCharacter == null)
        {
            return;
        }

        if (ability.Type == AbilityTypes.Headquarters)
        {
            return;
        }

        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != ability.SourceCharacter)
        {
            return;
        }

        Activate(SourceCharacter, true, false);
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (!happened)
        {
            return;
        }

        // The flag is cleared before the source check, so each activation yields at most one
        // status.
        happened = false;

        if (SourceCharacter == null)
        {
            return;
        }

        // i is floor(random * 7). A random value of 0.5 gives floor(3.5) = 3, which is the
        // DamageBlock case.
        int i = Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat() * 7);

        // Cases 1 to 6 each map to one status. Zero, and any value outside 1 to 6, goes to the
        // default FlameAuraTenacious branch.
        switch (i)
        {
            case 1:
                SourceCharacter.ApplyEffect(this, EffectTypes.Fear, 5085, 1, 0.25f);
                break;
            case 2:
                // A Power of 40 gives floor(40 * 0.25) = 10 here.
                SourceCharacter.ApplyEffect(this, EffectTypes.Archmage, 5080, 4, Mathf.FloorToInt(SourceCharacter.CachedCharacter.Power * 0.25f));
                break;
            case 3:
                SourceCharacter.ApplyEffect(this, EffectTypes.DamageBlock, 5081, 1, 0.5f);
                break;
            case 4:
                // A Power of 45 gives floor(22.5) = 22 here.
                SourceCharacter.ApplyEffect(this, EffectTypes.Shield, 5083, Mathf.FloorToInt(SourceCharacter.CachedCharacter.Power * 0.5f));
                break;
            case 5:
                SourceCharacter.ApplyEffect(this, EffectTypes.Freeze, 5084, 2);
                break;
            case 6:
                SourceCharacter.ApplyEffect(this, EffectTypes.Haste, 4799, 1);
                break;
            default:
                SourceCharacter.ApplyEffect(this, EffectTypes.FlameAuraTenacious, 5086, 3, Mathf.FloorToInt(SourceCharacter.CachedCharacter.Power * 0.5f));
                break;
        }
    }
}
