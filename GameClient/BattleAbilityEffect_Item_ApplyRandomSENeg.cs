/*
 * When damage from one of the owner's effects lands on an enemy, that enemy is passed to Activate,
 * and ExecuteLogic queues each distinct target. On the next visual impact event, every queued
 * character receives one randomly chosen negative status and the queue is cleared. Damage from
 * Self-type abilities and hits on the owner's own team are filtered out before anything is queued.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// This effect applies a random negative status effect to the opposition when the character hits it
/// </summary>
public class BattleAbilityEffect_Item_ApplyRandomSENeg : BattleAbilityEffect
{
    List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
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

        if (targets.Contains(target))
            return;

        targets.Add(target);
    }

    void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (effect == null)
            return;

        // A missing SourceAbility does not block the trigger; only a known Self-type ability does.
        if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Self)
            return;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter != effect.SourceCharacter)
            return;

        if (target == null)
            return;
        // Friendly Fire doesn't outcount
        if (TeamId == target.TeamId)
            return;

        Activate(target);
    }

    void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        // This handler does not check which ability caused the impact, so any visual impact event
        // empties the queue.
        if (targets.Count == 0)
            return;

        foreach (var character in targets)
        {
            // The roll is scaled by 7 and floored. Each result is compared with the integer values
            // of the six listed ElementTypes, and a roll that matches none of them falls through
            // to Immobilise.
            int random = UnityEngine.Mathf.FloorToInt(BattleManager.Instance.GetRandomFloat()*7f);
            switch (random)
            {
                case (int)ElementTypes.Life:
                    // Weaken's value is half the target's current Power, floored: Power 45 gives
                    // 22.
                    character.ApplyEffect(this, EffectTypes.Weaken, 5089, 2, UnityEngine.Mathf.FloorToInt(character.CachedCharacter.Power *0.5f), true, true, true);
                    break;
                case (int)ElementTypes.Death:
                    character.ApplyEffect(this, EffectTypes.PowerDampen, 5090, 2, 0.5f, true, true, true);
                    break;
                case (int)ElementTypes.Ignis:
                    // BurnDamage takes this effect's Potency as its value.
                    character.ApplyEffect(this, EffectTypes.BurnDamage, 5091, 4, Potency, true, true, true);
                    break;
                case (int)ElementTypes.Glacies:
                    character.ApplyEffect(this, EffectTypes.Freeze, 5092, 1, 0, true, true, true);
                    break;
                case (int)ElementTypes.Electro:
                    character.ApplyEffect(this, EffectTypes.ShockDamage, 5093, 2, 0.5f, true, true, true);
                    break;               
                case (int)ElementTypes.Venefic:
                    character.ApplyEffect(this, EffectTypes.PoisonDamage, 5094, 2, 0, true, true, true);
                    break;
                default:
                    character.ApplyEffect(this, EffectTypes.Immobilise, 5095, 2, 0, true, true, true);
                    break;
            }
        }

        targets.Clear();
    }
}
