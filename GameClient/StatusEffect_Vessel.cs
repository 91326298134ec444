using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

/// <summary>
/// Describes a battle status effect
/// </summary>
public class StatusEffect_Vessel : StatusEffect
{
    private bool needsfx = false;

    #region constructor

    /// <summary>
    /// Initializes a new instance of the StatusEffect_Vessel class.
    /// </summary>
    public StatusEffect_Vessel() { }

    #endregion

    #region parent overrides

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public override void Init()
    {
        base.Init();

        BattleEvents.OnRoundEndOut += OnRoundEndOut;
        BattleEvents.OnTurnEndIn += OnTurnEndIn;
        BattleEvents.OnTurnEndOut += OnTurnEndOut;
        BattleEvents.OnTurnStartIn += OnTurnStartIn;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
        BattleEvents.OnVisualImpact += OnVisualImpact;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
        BattleEvents.OnDamageApplied += OnDamageApplied;
    }

    /// <summary>
    /// Activate the status effect.
    /// </summary>
    public override void Activate()
    {
        base.Activate();

        // Only sets the flag; the actual swap waits for the next turn, round or impact event in
        // CheckForFXLoad.
        happened = true;
    }

    /// <summary>
    /// Remove this instance.
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnRoundEndOut -= OnRoundEndOut;
        BattleEvents.OnTurnEndIn -= OnTurnEndIn;
        BattleEvents.OnTurnEndOut -= OnTurnEndOut;
        BattleEvents.OnTurnStartIn -= OnTurnStartIn;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        BattleEvents.OnDamageApplied -= OnDamageApplied;

        // Removing the vessel always puts the fighter back in its original form.
        RestoreOriginal();

        if (needsfx)
        {
            needsfx = false;
            LoadFX();
        }
    }

    #endregion

    #region event methods

    /// <summary>
    /// Called when a round ends.
    /// </summary>
    private void OnRoundEndOut(int activeTeamId)
    {
        CheckForFXLoad();
    }

    /// <summary>
    /// Called when turn ends (in event).
    /// </summary>
    private void OnTurnEndIn()
    {
    }

    /// <summary>
    /// Called when turn ends (out event).
    /// </summary>
    private void OnTurnEndOut()
    {
        CheckForFXLoad();
    }

    /// <summary>
    /// Called when turn starts (in event).
    /// </summary>
    private void OnTurnStartIn()
    {
        CheckForFXLoad();
    }

    /// <summary>
    /// Called when ability animation completes.
    /// </summary>
    private void OnAbilityAnimationComplete(BattleAbility ability)
    {
    }

    /// <summary>
    /// Called when an ability visually impacts a target.
    /// </summary>
    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        CheckForFXLoad();
    }

    /// <summary>
    /// Called when an effect tries to apply a status effect status effect.
    /// </summary>
    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Target != Data.Target) return;
        // Any new effect of the same type on the same target is blocked. When this vessel's type
        // is one of the listed three, every new effect on the same target is blocked.
        if (model.Type != Data.Type && Data.Type != EffectTypes.HealOverTime && Data.Type != EffectTypes.HealReduction && Data.Type != EffectTypes.Vessel) return;

        cancelApplication = true;
    }

    /// <summary>
    /// Called when a character is loaded.
    /// </summary>
    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null) return;
        if (TargetCharacter != character) return;

        if (TargetCharacter.TeamId == BattleSystem.CurrentBattle.BattleData.ActiveTeamId)
        {
            TargetCharacter.SetActiveAbilities();
        }

        var worldObject = TargetCharacter.GetWorldObject();
        if (worldObject == null) return;
        Animator anim = worldObject.GetComponent<Animator>();
        if (anim == null) return;

        anim.Play("Idle");
    }

    /// <summary>
    /// Called when damage has been applied.
    /// </summary>
    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
    {
        if (TargetCharacter == null) return;
        if (TargetCharacter != target) return;

        // If final blow was too great and overkill, just restore the original character, for ease of use
        if (!TargetCharacter.CachedCharacter.IsDead) return;
        RestoreOriginal();
    }

    #endregion

    #region utility methods

    private void CheckForFXLoad()
    {
        // The first qualifying event after Activate performs the swap and then loads the visual
        // within the same call.
        if (happened)
        {
            happened = false;
            needsfx = true;
            Trigger();
        }

        if (needsfx)
        {
            needsfx = false;
            LoadFX();
        }
    }

    /// <summary>
    /// Triggers status.
    /// </summary>
    private void Trigger()
    {
        if (TargetCharacter == null) return;

        if (TargetCharacter.CachedAccount == null) return;
        if (TargetCharacter.CachedAccount.Team == null) return;
        if (TargetCharacter.CachedAccount.Team.Transforms == null)
        {
            TargetCharacter.CachedAccount.Team.Transforms = new List<BattleCharacterModel>();
        }

        BattleEvents.CharacterUnloaded(TargetCharacter);

        BattleCharacterModel info = TargetCharacter.CachedCharacter.Duplicate(false);
        Character data = GameMetadata.Characters[Mathf.FloorToInt(Potency)];
        int evolution = 1;
        if (data.Evolutions.ContainsKey(TargetCharacter.CachedCharacter.Evolution))
        {
            evolution = TargetCharacter.CachedCharacter.Evolution;
        }

        // HealthMod is cleared before Reanimate so the fighter comes back at full health before
        // being swapped to the vessel form.
        TargetCharacter.CachedCharacter.HealthMod = 0;
        TargetCharacter.Reanimate();

        SwapCharacterManager(BattleCharacterModelExtensions.BuildBattleCharacter(data, TargetCharacter.CachedCharacter.Level, evolution, 1, TargetCharacter.CachedCharacter.BaseStatMultiplier));

        // Verify character exists
        foreach (var transform in TargetCharacter.CachedAccount.Team.Transforms)
        {
            if (transform.BattleCharacterGuid == TargetCharacter.BattleCharacterGuid)
            {
                // Character already exists as a transform, end early
                return;
            }
        }

        info.StatusEffects.Clear();
        TargetCharacter.CachedAccount.Team.Transforms.Add(info);
    }

    private void RestoreOriginal()
    {
        if (TargetCharacter == null) return;
        if (TargetCharacter.CachedAccount == null) return;
        if (TargetCharacter.CachedAccount.Team == null) return;
        if (TargetCharacter.CachedAccount.Team.Transforms == null)
        {
            TargetCharacter.CachedAccount.Team.Transforms = new List<BattleCharacterModel>();
        }

        BattleCharacterModel info = null;

        // Locate saved battle character model
        foreach (var transform in TargetCharacter.CachedAccount.Team.Transforms)
        {
            if (transform.BattleCharacterGuid == TargetCharacter.BattleCharacterGuid)
            {
                info = transform;
                break;
            }
        }

        // Verify character info exists
        if (info == null) return;

        // Delay while saved info is loaded
        BattleManager.DelayProcessing(0.5f);

        SwapCharacterManager(info);

        // The saved entry is taken out so a later transform saves a fresh original.
        TargetCharacter.CachedAccount.Team.Transforms.Remove(info);

        // Unless the effect is being removed, the reload is left for the next event, since the
        // fighter may be mid-death when this runs.
        needsfx = true;
    }

    private void LoadFX()
    {
        if (TargetCharacter == null) return;

        BattleManager.LoadCharacter(TargetCharacter);

        BattleEvents.VisualHealthModified(TargetCharacter);

        // Battle processing waits after each reload so the model swap can be seen.
        BattleManager.DelayProcessing(2f);
    }

    /// <summary>
    /// Swaps a character with the character data of another.
    /// </summary>
    public void SwapCharacterManager(BattleCharacterModel data)
    {
        if (TargetCharacter == null) return;
        if (data == null) return;

        TargetCharacter.CachedCharacter.CharacterID = data.CharacterID;
        TargetCharacter.CachedCharacter.Power = data.Power;
        TargetCharacter.CachedCharacter.Level = data.Level;
        TargetCharacter.CachedCharacter.Evolution = data.Evolution;

        TargetCharacter.CachedCharacter.Health = data.Health;
        // Unlike the transform effect, health is copied as is, so the restored original gets back
        // the exact health it had when it was saved.
        TargetCharacter.CachedCharacter.HealthMod = data.HealthMod;

        TargetCharacter.Init();

        BattleEvents.CharacterHealthModified(TargetCharacter);    
    }

    #endregion
}
