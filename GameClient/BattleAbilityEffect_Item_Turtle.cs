/*
 * Shields the wielder after it takes damage from another team. OnDamageApplied reacts only when
 * the damaged character is the source character and the damaging effect belongs to a different
 * team and does not come from a Headquarters ability. ExecuteLogic sets happened, and the next
 * OnVisualImpact clears the flag and applies a Shield status sized by Potency.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_Turtle : BattleAbilityEffect
{
    public BattleAbilityEffect_Item_Turtle()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        happened = true;
    }

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != target)
        {
            return;
        }

        if (effect == null)
        {
            return;
        }

        if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Headquarters)
        {
            return;
        }

        // The team is read from the damaging effect, not the attacker, so any effect carrying the
        // wielder's own TeamId is ignored.
        if (effect.TeamId == TeamId)
        {
            return;
        }
        
        Activate(null, true, false);
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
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

        // Potency is floored, so 12.7 gives a shield value of 12.
        SourceCharacter.ApplyEffect(this, EffectTypes.Shield, 5117, Mathf.FloorToInt(Potency), 0, false, true, true, "iS42", "StaticShield");
    }
}
