/*
 * Race shield status effect: damage to the affected character is cut by the fraction in Potency,
 * except from attackers whose race, read as an int, equals Stacks. A shield fx, or Data.FXOverride
 * when that is non-empty, is attached on activation, battle start and character load, and
 * destroyed in Remove. Of its handlers, only the defeat handler removes it, and it has no round
 * countdown.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_RaceShield : StatusEffect
{
    public override void Init()
    {
        base.Init();

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    public override void Activate()
    {
        base.Activate();

        LoadFX();
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;

        if (fx != null)
        {
            GameObject.Destroy(fx);
        }
    }

    protected override string IconId()
    {
        return "iS9";
    }

    private void OnBattleStartIn()
    {
        if (!Data.HasActivated)
        {
            return;
        }

        LoadFX();
    }

    /// <summary>
    /// Example: Potency 0.25 turns 100 incoming damage into 75; Potency 1 blocks it all.
    /// </summary>
    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float value)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        if (TargetCharacter != target)
        {
            return;
        }

        // No mitigation is applied once the player has forfeited.
        if (BattleManager.Instance.PlayerForfeited)
        {
            return;
        }

        // Stacks holds a race code here, not a count: an attacker of that race bypasses the
        // shield. A null effect or source is never exempt.
        if(effect != null && effect.SourceCharacter != null && (int)effect.SourceCharacter.CachedCharacter.GetBaseCharacter().CharacterRace == Stacks)
        {
            return;
        }

        // Mitigation
        value = (value * (1 - Potency));
    }

    private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        if(TargetCharacter != character)
        {
            return;
        }

        TargetCharacter.RemoveEffect(this);
    }

    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        if (TargetCharacter != character)
        {
            return;
        }

        LoadFX();
    }

    private void LoadFX()
    {
        if(fx != null)
        {
            return;
        }

        if (TargetCharacter == null)
        {
            return;
        }

        if (TargetCharacter.GetWorldObject() == null)
        {
            return;
        }

        // An empty FXOverride falls back to the default shield fx.
        fx = BattleManager.LoadFX(Data.FXOverride.Length > 0 ? Data.FXOverride : "Shield", TargetCharacter.GetWorldObject(), "b_Origin");
    }
}
