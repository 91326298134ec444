/*
 * Turns the wielder into a hologram decoy after it damages an enemy. When the source character
 * damages a non-Headquarters enemy no larger than itself, OnDamageApplied stores that enemy in
 * cachedSource and activates on the source character, and ExecuteLogic sets happened.
 * OnAbilityAnimationComplete then applies a DecoyHologram status carrying the enemy's CharacterID
 * and switches on the hologram shader. OnStatusEffectRemoved switches the shader off when that
 * status leaves the wielder. OnBattleStartIn restores the shader when the wielder holds a
 * ShaderSwap status with id 5112, the same id the decoy status is applied with.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_Hologram : BattleAbilityEffect
{
    /// <summary>
    /// Holds the damaged enemy, not the wielder; its CharacterID is passed into the decoy status.
    /// </summary>
    private CharacterManager cachedSource;

    public BattleAbilityEffect_Item_Hologram()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
        BattleEvents.OnStatusEffectRemoved += OnStatusEffectRemoved;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
        BattleEvents.OnStatusEffectRemoved -= OnStatusEffectRemoved;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);
        
        happened = true;
    }
    
    private void OnBattleStartIn()
    {
        if (SourceCharacter == null)
        {
            return;
        }

        // Only a wielder already carrying a ShaderSwap status with id 5112 gets the shader
        // reapplied at battle start.
        if (!SourceCharacter.HasStatusEffect(EffectTypes.ShaderSwap, 5112))
        {
            return;
        }

        //Load the FX!
        LoadFX();
    }

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (effect == null)
        {
            return;
        }

        if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Headquarters)
        {
            return;
        }

        if (effect.SourceCharacter == null)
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

        // Base Size is compared, so enemies larger than the wielder are skipped, while equal sizes
        // pass.
        if (target.CachedCharacter.GetBaseCharacter().Size > SourceCharacter.CachedCharacter.GetBaseCharacter().Size)
        {
            return;
        }

        if (TeamId == target.TeamId)
        {
            return;
        }
        
        //Cache the source
        cachedSource = target;
        
        // Activates on the source character rather than on the enemy, matching the later
        // ApplyEffect, which targets the wielder.
        Activate(SourceCharacter, true, false);
    }

    private void OnAbilityAnimationComplete(BattleAbility ability)
    {
        if (!happened)
        {
            return;
        }

        //Disable
        happened = false;

        // cachedSource is checked after happened is cleared, so a missing enemy still disarms the
        // effect.
        if (cachedSource == null)
        {
            return;
        }

        if (SourceCharacter == null)
        {
            return;
        }
        
        Debug.Log(string.Format("Applying Hologram! Original [{0}]  New [{1}]", SourceCharacter.CachedCharacter.GetName(), cachedSource.CachedCharacter.GetName()));
        
        //Apply effect
        SourceCharacter.ApplyEffect(this, EffectTypes.DecoyHologram, 5112, (int)BaseValue, cachedSource.CachedCharacter.CharacterID);
        
        // The shader is set after the status is applied, and only when the wielder has a world
        // object (see LoadFX).
        LoadFX();
    }

    private void OnStatusEffectRemoved(StatusEffect effect)
    {
        if (effect == null)
        {
            return;
        }

        if (effect.TargetCharacter != SourceCharacter)
        {
            return;
        }
        
        // Only a DecoyHologram status leaving the wielder removes the shader; any other removal is
        // ignored.
        if (effect.Data.Type != EffectTypes.DecoyHologram)
        {
            return;
        }
        
        //Remove the hologram
        CharacterShaderSwap.Remove(SourceCharacter, ShaderSwapTypes.Hologram);
    }
    
    private void LoadFX()
    {
        if (SourceCharacter == null)
        {
            return;
        }

        // Without a world object there is nothing to swap the shader on, so the call is skipped.
        if (SourceCharacter.GetWorldObject() == null)
        {
            return;
        }
        
        //Set the hologram
        CharacterShaderSwap.Set(SourceCharacter, ShaderSwapTypes.Hologram);
    }
}
