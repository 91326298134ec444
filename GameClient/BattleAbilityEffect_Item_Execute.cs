/*
 * Finishes off an enemy whose health ratio has fallen to or below Multiplier after the wielder
 * damages it. OnDamageApplied stores the target in cachedTarget and calls Activate, and
 * ExecuteLogic sets happened. The next OnVisualImpact clears the flag, deals damage equal to the
 * target's current health and shows floating text, so the kill lands at visual impact rather than
 * inside the damage event.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_Execute : BattleAbilityEffect
{
    private CharacterManager cachedTarget;
    
    public BattleAbilityEffect_Item_Execute()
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

        if (target == null)
        {
            return;
        }

        happened = true;
    }
    
    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (effect == null)
        {
            return;
        }
        
        // Damage dealt by this effect itself is ignored, so the killing blow cannot set off
        // another execute.
        if (effect == this)
        {
            return;
        }

        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != effect.SourceCharacter)
        {
            return;
        }

        if (target == null)
        {
            return;
        }

        if (target.TeamId == TeamId)
        {
            return;
        }

        // With Multiplier 0.2, a target at 0.15 of its health passes, and one at 0.25 returns
        // here.
        if (target.CachedCharacter.CurrentHealthRatio > Multiplier)
        {
            return;
        }
        
        cachedTarget = target;
        
        Activate(target, true,false);
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (!happened)
        {
            return;
        }
        
        happened = false;

        if (cachedTarget == null)
        {
            return;
        }

        // The damage amount is the target's remaining health at the moment of impact.
        cachedTarget.ApplyDamage(this, cachedTarget.CachedCharacter.CurrentHealth, QueuedTextTriggers.Immediate, true);

        BattleHUD.ShowFloatingText(cachedTarget, Localization.GetString(4830), QueuedTextTriggers.Immediate);
    }
}
