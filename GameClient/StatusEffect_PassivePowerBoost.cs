/*
 * Passive power boost: Activate adds the floored Potency to the target's PowerMod and Remove
 * subtracts the same floored value, so the two calls pair up. The boost ends at a turn start when
 * the source is missing or dead. It also ends when either character is defeated, when the target
 * reloads, or when a new effect of the same type lands on the target.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_PassivePowerBoost : StatusEffect
{
    public override void Init()
    {
        base.Init();

        BattleEvents.OnTurnStartIn += OnTurnStartIn;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    public override void Activate()
    {
        base.Activate();

        if (TargetCharacter == null)
        {
            return;
        }

        // Example: Potency 2.7 adds 2; Potency -1.2 adds -2, since FloorToInt rounds down.
        TargetCharacter.CachedCharacter.PowerMod += Mathf.FloorToInt(Data.Potency);
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnTurnStartIn -= OnTurnStartIn;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;

        // Skipping here matches Activate, which also adds nothing without a target.
        if (TargetCharacter == null)
        {
            return;
        }

        // Disable Atk Buff
        TargetCharacter.CachedCharacter.PowerMod -= Mathf.FloorToInt(Data.Potency);
    }

    protected override string IconId()
    {
        return "iS72";
    }

    private void OnTurnStartIn()
    {
        if (TargetCharacter == null)
        {
            return;
        }

        if(SourceCharacter == null || SourceCharacter.CachedCharacter.IsDead)
        {
            TargetCharacter.RemoveEffect(this);
        }
    }

    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Type != Data.Type)
        {
            return;
        }

        if (model.Target != Data.Target)
        {
            return;
        }

        // Any same-type effect on this target replaces this one, whatever its source or Potency.
        TargetCharacter.RemoveEffect(this);
    }

    private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (TargetCharacter == null)
        {
            return;
        }

        // Unlike most effects here, the source's defeat ends the boost too.
        if(character != TargetCharacter && character != SourceCharacter)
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

        TargetCharacter.RemoveEffect(this);
    }
}
