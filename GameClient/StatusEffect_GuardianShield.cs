/*
 * Sets every damage allocation against its target to zero while attached, unless the player has
 * forfeited, and shows a shield FX on the target's world object. The FX is created on activation,
 * at battle start if the effect has already activated, and whenever the target's character is
 * loaded. LoadFX refuses to create a second FX. The shield ends when its target or its source is
 * defeated, when it has no source, or when its source applies a new shield.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_GuardianShield : StatusEffect
{
	public StatusEffect_GuardianShield()
	{
	}

	public override void Init()
	{
		base.Init();
        BattleEvents.OnBattleStartIn += OnBattleStartIn;
		BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
		BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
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
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        if (fx != null)
        {
            UnityEngine.Object.Destroy(fx);
        }
	}

	protected override string IconId()
	{
		return "iS9";
	}

    private void OnBattleStartIn()
    {
        if (Data.HasActivated == false)
            return;

        LoadFX();
    }

	private void OnDamageAllocation(
		BattleAbilityEffect effect,
		CharacterManager target,
		string damageType,
		ref float value)
	{
		if (TargetCharacter == null)
			return;
		if (TargetCharacter != target)
			return;
        if (BattleManager.Instance.PlayerForfeited == true)
            return;
		value = 0.0f;
	}

    private void OnCharacterDefeated(
        CharacterManager character,
        BattleAbilityEffect source)
    {
        if (TargetCharacter == null)
            return;
        
        // Any defeat event removes the shield when it has no source character, even if someone
        // else was the one defeated.
        if (TargetCharacter == character
            || SourceCharacter == null
            || SourceCharacter == character)
        {
            TargetCharacter.RemoveEffect(this);
        }
    }

    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null)
            return;

        if (TargetCharacter != character)
            return;

        LoadFX();
    }

    private void OnStatusEffectAdded(
        BattleStatusEffectModel model,
        ref bool cancelApplication)
    {
        // Matching uses the source rather than the target. When the same source adds a new effect
        // of this type to any character, this shield is dropped.
        if (model.Type != Data.Type)
            return;
        if (model.Source != Data.Source)
            return;
        TargetCharacter.RemoveEffect(this);
    }

    /// <summary>
    /// Returns early if an FX already exists or the target has no world object yet.
    /// OnCharacterLoaded calls this again once the object is loaded.
    /// </summary>
    private void LoadFX()
    {
        if (fx != null)
            return;

        if (TargetCharacter == null)
            return;
        
        if (TargetCharacter.GetWorldObject() == null)
            return;
        
        fx = BattleManager.LoadFX(
            "GuardianShield",
            TargetCharacter.GetWorldObject(),
            "b_Origin",
            string.Empty);
    }
}
