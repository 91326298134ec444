/*
 * Transforms its target into another character for a number of rounds, then restores it. Activate
 * snapshots the current character into the team's Transforms list, keyed by BattleCharacterGuid,
 * and rebuilds the target from the character at the floored Potency index. Remove looks that
 * snapshot up, swaps it back and deletes it. Visual reloading is deferred: activation sets the
 * happened flag, and the next turn, round, animation or impact event clears it and calls LoadFX.
 * Cleanses on the target are blocked, and a new hologram overwrites this one's data in place.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Hologram : StatusEffect
{
    public StatusEffect_Hologram()
    {
    }

    public override void Init()
    {
        base.Init();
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

	public override void Activate()
	{
		base.Activate();

        if (TargetCharacter == null)
            return;
        if (TargetCharacter.CachedAccount == null)
            return;
		if (TargetCharacter.CachedAccount.Team == null)
			return;
        if (TargetCharacter.CachedAccount.Team.Transforms == null)
            TargetCharacter.CachedAccount.Team.Transforms = new List<BattleCharacterModel>();

        // The visual reload waits for the next battle event, while CharacterUnloaded is raised
        // now, before the model changes.
        happened = true;
        BattleEvents.CharacterUnloaded(TargetCharacter);
		// The snapshot is taken before SwapCharacterManager overwrites CachedCharacter, so it
		// holds the pre-transform character.
		BattleCharacterModel revertData = TargetCharacter.CachedCharacter.Duplicate(false);
		Character character = GameMetadata.Characters[Mathf.FloorToInt(Potency)];
		// Falls back to evolution 1 when the new character has no entry for the target's current
		// evolution. A current evolution of 3 is kept only if Evolutions contains key 3.
		int evolution = 1;
		if (character.Evolutions.ContainsKey(TargetCharacter.CachedCharacter.Evolution))
			evolution = TargetCharacter.CachedCharacter.Evolution;
		SwapCharacterManager(
            character.BuildBattleCharacter(
                TargetCharacter.CachedCharacter.Level,
                evolution,
                1,
                TargetCharacter.CachedCharacter.BaseStatMultiplier,
                null));

        // If a snapshot for this guid already exists, as when a second hologram re-runs Activate,
        // the older one is kept. Remove then restores the original character rather than an
        // earlier disguise.
        foreach (BattleCharacterModel model in TargetCharacter.CachedAccount.Team.Transforms)
        {
            if (model.BattleCharacterGuid == TargetCharacter.BattleCharacterGuid)
                return;
        }
        revertData.StatusEffects.Clear();
        TargetCharacter.CachedAccount.Team.Transforms.Add(revertData);
	}

	public override void Remove()
	{
		base.Remove();
        BattleEvents.OnBattleEndIn -= OnBattleEndIn;
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnRoundEndOut -= OnRoundEndOut;
		BattleEvents.OnTurnEndIn -= OnTurnEndIn;
		BattleEvents.OnTurnStartIn -= OnTurnStartIn;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
		BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        // The shader swap is undone first. If no snapshot is found for this guid, the character
        // model is left as it is.
        if (TargetCharacter == null)
            return;
        CharacterShaderSwap.Remove(TargetCharacter, ShaderSwapTypes.Hologram);
		if (TargetCharacter.CachedAccount == null)
			return;
		if (TargetCharacter.CachedAccount.Team == null)
			return;
        if (TargetCharacter.CachedAccount.Team.Transforms == null)
            TargetCharacter.CachedAccount.Team.Transforms = new List<BattleCharacterModel>();
		BattleCharacterModel revertData = null;
		foreach (BattleCharacterModel model in TargetCharacter.CachedAccount.Team.Transforms)
		{
			if (model.BattleCharacterGuid == TargetCharacter.BattleCharacterGuid)
			{
				revertData = model;
				break;
			}
		}
		if (revertData == null)
			return;
        BattleManager.DelayProcessing(0.5f);
        SwapCharacterManager(revertData);
		TargetCharacter.CachedAccount.Team.Transforms.Remove(revertData);
        LoadFX();
	}

	protected override string IconId()
	{
		return "iS52";
	}

    /// <summary>
    /// Calls Remove directly at battle end, which unsubscribes the handlers and restores the
    /// snapshot.
    /// </summary>
    private void OnBattleEndIn()
    {
        Remove();
    }

	private void OnRoundEndIn(int activeTeamId)
	{
        if (happened == true)
        {
            happened = false;
            LoadFX();
        }

        // A negative stack count skips the countdown, so the hologram lasts until something else
        // removes it. With 2 Stacks it ends at the second round end.
        if (Stacks < 0)
            return;
		Stacks--;
		if (Stacks > 0)
			return;
        if (TargetCharacter == null)
            return;
		TargetCharacter.RemoveEffect(this);
	}

    private void OnRoundEndOut(int activeTeamId)
    {
    }

	private void OnTurnEndIn()
	{
        if (happened == false)
            return;
        happened = false;
        LoadFX();
	}

    private void OnTurnStartIn()
    {
        if (happened == false)
            return;
        happened = false;
        LoadFX();
    }

	private void OnAbilityAnimationComplete(BattleAbility ability)
	{
        if (happened == false)
            return;
        happened = false;
        LoadFX();
	}

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (happened == false)
            return;
        happened = false;
        LoadFX();
    }

    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Target != Data.Target)
            return;
        if (TargetCharacter == null)
            return;
        if (model.Type == EffectTypes.Cleanse)
        {
            cancelApplication = true;
            return;
        }
        // You can only be under the effect of 1 copy of this effect and the last 
        // one is always the effective one.
        if (model.Type == EffectTypes.Hologram)
        {
            cancelApplication = true;

            // A non-dispellable hologram cannot be overwritten, but the new copy is still
            // cancelled.
            if (Data.IsDispellable == false)
                return;

            // A hologram of the character already shown changes nothing. For example, Potency 12.7
            // truncates to 12 and matches CharacterID 12.
            if ((int)model.Potency == TargetCharacter.CachedCharacter.CharacterID)
                return;

            // The incoming data is copied into this instance and Activate re-runs the transform,
            // so no second hologram is applied.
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
            Activate();
        }
    }

    private void OnCharacterLoaded(CharacterManager character)
    {
        if (TargetCharacter == null)
            return;

        if (TargetCharacter != character)
            return;

        // The rebuilt character's abilities are set active only when its team is the active team.
        if (TargetCharacter.TeamId == BattleSystem.CurrentBattle.BattleData.ActiveTeamId)
        {
            TargetCharacter.SetActiveAbilities();
        }

        CharacterShaderSwap.Set(TargetCharacter, ShaderSwapTypes.Hologram);
        var go = TargetCharacter.GetWorldObject();
        if (go != null)
        {
            Animator anim = go.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play("Idle");
            }
        }
    }

    /// <summary>
    /// Reloads the target's model through BattleManager, spawns the poof prefab at its position if
    /// the resource loads, and raises VisualHealthModified.
    /// </summary>
    private void LoadFX()
    {
        if (TargetCharacter == null)
            return;

        BattleManager.LoadCharacter(TargetCharacter, true);

        GameObject poof = Resources.Load("Cinematic/Prefabs/Hologram_Poof") as GameObject;
        if (poof == null)
            return;

        UnityEngine.Object.Instantiate(
            poof,
            TargetCharacter.GetWorldObject().transform.position,
            poof.transform.rotation);
        BattleEvents.VisualHealthModified(TargetCharacter);
    }

	/// <summary>
	/// Copies identity, power, level, evolution and base health from data, then derives HealthMod
	/// from the fraction of health that was missing before the swap.
	/// </summary>
	public void SwapCharacterManager(BattleCharacterModel data)
	{
        if (TargetCharacter == null)
            return;
		if (data == null)
			return;
		TargetCharacter.CachedCharacter.CharacterID = data.CharacterID;
		TargetCharacter.CachedCharacter.Power = data.Power;
		TargetCharacter.CachedCharacter.Level = data.Level;
		TargetCharacter.CachedCharacter.Evolution = data.Evolution;
		// At a health ratio of 0.75 this gives 0.25. Swapping to a model with 2000 Health then
		// sets HealthMod to floor(2000 * -0.25) = -500.
		float health = 1.0f - TargetCharacter.CachedCharacter.CurrentHealthRatio;
		TargetCharacter.CachedCharacter.Health = data.Health;
		TargetCharacter.CachedCharacter.HealthMod = Mathf.FloorToInt(data.Health * -health);
		TargetCharacter.Init();
        BattleEvents.CharacterHealthModified(TargetCharacter);
	}
}
