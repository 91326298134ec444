/*
 * Turns a battle character into another character for the effect's duration and turns it back when
 * the effect ends. Activate snapshots the current character into the team's Transforms list, keyed
 * by BattleCharacterGuid, then rebuilds the character as the metadata entry chosen by Potency.
 * Remove finds that snapshot, swaps it back in and deletes it from the list. The happened flag,
 * set by Activate, makes the first later turn, round or impact event reload the model and play the
 * transformation effect once.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

/// <summary>
/// Describes a battle status effect
/// </summary>
public class StatusEffect_Transform : StatusEffect
{
    #region constructor

    /// <summary>
    /// Initializes a new instance of the StatusEffect_Transform class.
    /// </summary>
    public StatusEffect_Transform() { }

    #endregion

    #region parent overrides

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Every subscription here is undone in Remove, so each instance stops reacting once
        // removed.
        BattleEvents.OnBattleEndIn += OnBattleEndIn;
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnRoundEndOut += OnRoundEndOut;
        BattleEvents.OnTurnEndIn += OnTurnEndIn;
        BattleEvents.OnTurnStartIn += OnTurnStartIn;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
        BattleEvents.OnVisualImpact += OnVisualImpact;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
    }

    /// <summary>
    /// Activate the status effect.
    /// </summary>
    public override void Activate()
    {
        base.Activate();

        if (TargetCharacter == null) return;

        if (TargetCharacter.CachedAccount == null) return;
        if (TargetCharacter.CachedAccount.Team == null) return;
        if (TargetCharacter.CachedAccount.Team.Transforms == null)
        {
            TargetCharacter.CachedAccount.Team.Transforms = new List<BattleCharacterModel>();
        }

        // This is cleared by whichever of the four event handlers runs first, so the reload and
        // effect play once per activation.
        happened = true;

        // The unload is raised before the character data is replaced.
        BattleEvents.CharacterUnloaded(TargetCharacter);

        // The snapshot is taken before the swap, so it holds the form the character had before
        // this activation.
        BattleCharacterModel info = TargetCharacter.CachedCharacter.Duplicate(false);
        // Potency picks the target character, floored to an index; for example 12.7 selects entry
        // 12.
        Character data = GameMetadata.Characters[Mathf.FloorToInt(Potency)];
        int evolution = 1;
        // The current evolution is kept only if the new character defines it; otherwise evolution
        // 1 is used.
        if (data.Evolutions.ContainsKey(TargetCharacter.CachedCharacter.Evolution))
        {
            evolution = TargetCharacter.CachedCharacter.Evolution;
        }

        // The swap runs even when a snapshot already exists, so a refresh can change the form
        // again.
        SwapCharacterManager(BattleCharacterModelExtensions.BuildBattleCharacter(data, TargetCharacter.CachedCharacter.Level, evolution, 1, TargetCharacter.CachedCharacter.BaseStatMultiplier));

        // Verify character exists
        foreach (var transform in TargetCharacter.CachedAccount.Team.Transforms)
        {
            // On a refresh, Activate runs on an already transformed character, and this check
            // keeps the earlier snapshot of the original form.
            if (transform.BattleCharacterGuid == TargetCharacter.BattleCharacterGuid)
            {
                // Character already exists as a transform, end early
                return;
            }
        }

        // Status effects are stripped from the stored copy, so restoring it brings back no stale
        // effects.
        info.StatusEffects.Clear();
        TargetCharacter.CachedAccount.Team.Transforms.Add(info);
    }

    /// <summary>
    /// Remove this instance.
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        // The handlers are detached before the early returns below, so they are released even when
        // no snapshot is found.
        BattleEvents.OnBattleEndIn -= OnBattleEndIn;
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnRoundEndOut -= OnRoundEndOut;
        BattleEvents.OnTurnEndIn -= OnTurnEndIn;
        BattleEvents.OnTurnStartIn -= OnTurnStartIn;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;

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
        BattleManager.DelayProcessing(0.3f);

        // The guid is read before the swap, and the search below keeps the last matching index, so
        // one entry is removed.
        Guid tg = info.BattleCharacterGuid;
        SwapCharacterManager(info);

        int index = -1;
        for (int i = 0; i < TargetCharacter.CachedAccount.Team.Transforms.Count; i++)
        {
            if (TargetCharacter.CachedAccount.Team.Transforms[i].BattleCharacterGuid == tg)
            {
                index = i;
            }
        }
        
        if (index >= 0)
        {
            TargetCharacter.CachedAccount.Team.Transforms.RemoveAt(index);
        }

        // After the form is restored, the reload and effect are played at once rather than waiting
        // for a later event.
        LoadFX();
    }

    #endregion

    #region event methods

    /// <summary>
    /// Called when battle ends (in event).
    /// </summary>
    private void OnBattleEndIn()
    {
        // Remove is called directly, which restores the original form before the battle closes.
        Remove();
    }

    /// <summary>
    /// Called when round ends in
    /// </summary>
    private void OnRoundEndIn(int activeTeamId)
    {
        // A negative stack count is never counted down, so the effect is not ended here.
        if (Stacks < 0) return;

        Stacks--;
        // The effect ends on the round where the count reaches zero; with Stacks 2, the first
        // round leaves 1 and the second removes it.
        if (Stacks > 0) return;

        if (TargetCharacter == null) return;

		TargetCharacter.RemoveEffect(this);
    }

    /// <summary>
    /// Called when a round ends.
    /// </summary>
    private void OnRoundEndOut(int activeTeamId)
    {
        // This handler and the next three share one job: whichever sees the flag first reloads the
        // model and plays the effect.
        if (happened == false) return;

        happened = false;

        LoadFX();
    }

    /// <summary>
    /// Called when turn ends (in event).
    /// </summary>
    private void OnTurnEndIn()
    {
        if (happened == false) return;

        happened = false;

        LoadFX();
    }

    /// <summary>
    /// Called when turn starts (in event).
    /// </summary>
    private void OnTurnStartIn()
    {
        if (happened == false) return;

        happened = false;

        LoadFX();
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
        if (TargetCharacter == null) return;
        if (TargetCharacter != target) return;

        if (happened == false) return;

        happened = false;

        LoadFX();
    }

    /// <summary>
    /// Called when an effect tries to apply a status effect status effect.
    /// </summary>
    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        // Only a second effect of the same type and target is caught here; other effects apply
        // normally.
        if (model.Type != Data.Type) return;
        if (model.Target != Data.Target) return;

        // A matching new effect is always cancelled. It refreshes this one only when this one is
        // dispellable; otherwise it is simply dropped.
        cancelApplication = true;

        // Refresh active status effect
        if (Data.IsDispellable == false) return;

        // IsDispellable is checked before it is overwritten below, so the value held by the
        // current effect decides whether the refresh happens.
        Data.IconOverride = model.IconOverride;
        Data.FXOverride = model.FXOverride;
        Data.NameId = model.NameId;
        Data.Potency = model.Potency;
        Potency = model.Potency;
        Data.Source = model.Source;
        Data.SourceAbility = model.SourceAbility;
        Data.SourceAccount = model.SourceAccount;
        Data.Stacks = model.Stacks;
        Data.IsNegative = model.IsNegative;
        Data.IsDispellable = model.IsDispellable;

        // Activating again can pick a new form from the new Potency, while the original snapshot
        // stays in the list.
        Activate();
    }

    /// <summary>
    /// Called when a character is loaded.
    /// </summary>
    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null) return;
        if (TargetCharacter != character) return;

        // Abilities are set again only when the reloaded character's team is the active team.
        if (TargetCharacter.TeamId == BattleSystem.CurrentBattle.BattleData.ActiveTeamId)
        {
            TargetCharacter.SetActiveAbilities();
        }

        var worldObject = TargetCharacter.GetWorldObject();
        if (worldObject == null) return;
        Animator anim = worldObject.GetComponent<Animator>();
        if (anim == null) return;

        // The Idle animation is played so the newly loaded model starts from a neutral pose.
        anim.Play("Idle");
    }

    #endregion

    #region utility methods

    private void LoadFX()
    {
        if (TargetCharacter == null) return;

        BattleManager.LoadCharacter(TargetCharacter);

        // The prefab comes from FXOverride when it is non-empty, else from the default name, and
        // is spawned at the character with the prefab's own rotation.
        GameObject fx = (GameObject)Resources.Load(string.Format("Cinematic/Prefabs/{0}", (Data.FXOverride != null && Data.FXOverride.Length > 0 ? Data.FXOverride : "Transmogrify")));
        if (fx == null) return;

        GameObject.Instantiate(fx, TargetCharacter.GetWorldObject().transform.position, fx.transform.rotation);

        // This is skipped when the prefab fails to load, since the method returns early above.
        BattleEvents.VisualHealthModified(TargetCharacter);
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

        // This is read before Health is replaced, so it reflects the old form's health.
        float damageRatio = 1 - TargetCharacter.CachedCharacter.CurrentHealthRatio;

        TargetCharacter.CachedCharacter.Health = data.Health;
        // The damaged fraction carries over to the new form as a negative modifier; at 75% health
        // with new Health 1000, damageRatio is 0.25 and HealthMod is -250; with 1001 the floor
        // gives -251.
        TargetCharacter.CachedCharacter.HealthMod = Mathf.FloorToInt(data.Health * -damageRatio);
        
        // Init runs after every field is copied, so the character rebuilds from the new values.
        TargetCharacter.Init();

        BattleEvents.CharacterHealthModified(TargetCharacter);
    }

    #endregion
}
