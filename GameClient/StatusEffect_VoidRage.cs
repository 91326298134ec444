using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

/// <summary>
/// Describes a void rage status effect.
/// </summary>
public class StatusEffect_VoidRage : StatusEffect
{
    #region constructor

    /// <summary>
    /// Initializes a new instance of the StatusEffect_VoidRage class.
    /// </summary>
    public StatusEffect_VoidRage() { }

    #endregion

    #region overriden methods

    /// <summary>
    /// Runs before the effect, called at virtual constructor.
    /// </summary>
    public override void Init()
    {
        base.Init();

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    /// <summary>
    /// Activates the status effect and shows its visual.
    /// </summary>
    public override void Activate()
    {
        base.Activate();

        LoadFX();
    }

    /// <summary>
    /// Removes the status effect and its visual.
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;

        if (fx != null) GameObject.Destroy(fx);

        // The shader is cleared even when the FX object is already gone.
        CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.VoidRage);
    }

    protected override string IconId()
    {
        return "iS47";
    }

    #endregion

    #region event methods

    /// <summary>
    /// Called when battle starts in.
    /// </summary>
    private void OnBattleStartIn()
    {
        // Rebuilds the visual at battle start only for an effect that was already active.
        if (Data.HasActivated == false) return;
        LoadFX();
    }

    /// <summary>
    /// Called when round ends in!
    /// </summary>
    private void OnRoundEndIn(int AccountRefID)
    {
        if (TargetCharacter == null) return;

        // Stacks count the extra rounds, so 0 stacks still lasts one round end and n stacks last n
        // + 1.
        if (Stacks > 0)
        {
            Stacks--;
            return;
        }

        Remove();
    }

    /// <summary>
    /// Allows the manipulation of damage to or from this character.
    /// </summary>
    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
    {
        if (effect == null) return;
        if (TargetCharacter == null) return;

        if (TargetCharacter == effect.SourceCharacter || TargetCharacter == target)
        {
            // Damage both dealt and taken by this fighter is scaled. Example: Potency 0.5 turns
            // 100 damage into 150.
            damage = damage * (1 + Potency);
        }
    }

    /// <summary>
    /// Called when a status effect is added to a character. 1 per character may exist.
    /// </summary>
    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Type != Data.Type) return;
        if (model.Target != Data.Target) return;

        // Applying it again adds stacks to this effect instead of creating a second effect.
        Stacks = Stacks + model.Stacks;

        cancelApplication = true;
    }

    /// <summary>
    /// Called when a character has been defeated
    /// </summary>
    private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (TargetCharacter == null) return;
        if (TargetCharacter != character) return;

        TargetCharacter.RemoveEffect(this);
    }

    /// <summary>
    /// Called when a character is loaded.
    /// </summary>
    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null) return;
        if (TargetCharacter != character) return;

        LoadFX();
    }

    #endregion

    #region utility methods

    private void LoadFX()
    {
        if (TargetCharacter == null) return;
        if (TargetCharacter.GetWorldObject() == null) return;

        // Guards against stacking duplicate FX, since both activation and load events call this.
        if (fx != null) return;

        // Show fx!
        fx = BattleManager.LoadFX("VoidRage", TargetCharacter.GetWorldObject(), "b_Spine_01");
        CharacterShaderSwap.Set(TargetCharacter, ShaderSwapTypes.VoidRage);
    }

    #endregion
}
