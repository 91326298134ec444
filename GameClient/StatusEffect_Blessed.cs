using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using Math = System.Math;

/// <summary>
/// Temporarily transforms the target into the character selected by Potency, caching the original
/// to restore on removal.
/// </summary>
public class StatusEffect_Blessed : StatusEffect
{
	public override void Init()
	{
		base.Init();

		BattleEvents.OnBattleEndIn += OnBattleEndIn;
		BattleEvents.OnCharacterUnloaded += OnCharacterUnloaded;
		BattleEvents.OnRoundEndOut += OnRoundEndOut;
		BattleEvents.OnTurnEndOut += OnTurnEndOut;
		BattleEvents.OnTurnStartIn += OnTurnStartIn;
		BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
		BattleEvents.OnVisualImpact += OnVisualImpact;
		BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
		BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
	}

	public override void Activate()
	{
		base.Activate();

		// Marks a transform as pending; whichever of the turn, round or impact events fires first
		// consumes it.
		happened = true;
	}

	public override void Remove()
	{
		base.Remove();

		BattleEvents.OnBattleEndIn -= OnBattleEndIn;
		BattleEvents.OnCharacterUnloaded -= OnCharacterUnloaded;
		BattleEvents.OnRoundEndOut -= OnRoundEndOut;
		BattleEvents.OnTurnEndOut -= OnTurnEndOut;
		BattleEvents.OnTurnStartIn -= OnTurnStartIn;
		BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
		BattleEvents.OnVisualImpact -= OnVisualImpact;
		BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
		BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;

		if (TargetCharacter == null)
		{
			return;
		}
		if (TargetCharacter.CachedAccount == null)
		{
			return;
		}
		if (TargetCharacter.CachedAccount.Team == null)
		{
			return;
		}
		if (TargetCharacter.CachedAccount.Team.Transforms == null)
		{
			TargetCharacter.CachedAccount.Team.Transforms = new System.Collections.Generic.List<BattleCharacterModel>();
		}

		// Grab a cached version of what the character would have been originally
		BattleCharacterModel preTransformModel = null;
		foreach (BattleCharacterModel transform in TargetCharacter.CachedAccount.Team.Transforms)
		{
			if (transform.BattleCharacterGuid == TargetCharacter.BattleCharacterGuid)
			{
				preTransformModel = transform;
				break;
			}
		}
		if (preTransformModel == null)
		{
			return;
		}

		// Delay processing as we are about to make some mildly complex changes
		BattleManager.DelayProcessing(0.5f);

		// Revert to the pre-transform version
		SwapCharacterManager(preTransformModel);

		// Remove from the team's transforms, now that they have been transformed back,
		TargetCharacter.CachedAccount.Team.Transforms.Remove(preTransformModel);

		// Slam the health
		TargetCharacter.CachedCharacter.HealthMod = -TargetCharacter.CachedCharacter.Health;
	}

	private void OnBattleEndIn()
	{
		if (TargetCharacter == null)
		{
			return;
		}
		if (TargetCharacter.CachedCharacter == null)
		{
			return;
		}
		// Battle end or unloading while transformed likewise zeroes health.
		TargetCharacter.CachedCharacter.HealthMod = -TargetCharacter.CachedCharacter.Health;
	}

    private void OnCharacterUnloaded(CharacterManager character)
    {
		if (TargetCharacter == null)
        {
			return;
        }
		if (TargetCharacter != character)
        {
			return;
        }
		if (TargetCharacter.CachedCharacter == null)
        {
			return;
        }
		TargetCharacter.CachedCharacter.HealthMod = -TargetCharacter.CachedCharacter.Health;
	}

	private void OnRoundEndOut(int activeTeamId)
    {
		if (!happened)
        {
			return;
        }

		// Cleared before Trigger so the other hooks cannot run the transformation a second time.
		happened = false;
		Trigger();
		LoadFX();
	}

	private void OnTurnEndOut()
	{
		if (!happened)
		{
			return;
		}

		happened = false;
		Trigger();
		LoadFX();
	}

	private void OnTurnStartIn()
    {
		if (!happened)
		{
			return;
		}

		happened = false;
		Trigger();
		LoadFX();
	}

	private void OnAbilityAnimationComplete(BattleAbility ability)
    {
		
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
		if (TargetCharacter == null)
        {
			return;
        }
		if (TargetCharacter != target)
        {
			return;
        }
		if (!happened)
		{
			return;
		}

		happened = false;
		Trigger();
		LoadFX();
	}

    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
		if (model.Target != Data.Target)
        {
			return;
        }
		// Blocks new effects of the same type on this target; when this effect is Transformed or
		// one of the listed types, every incoming effect on the target is blocked.
		if (model.Type != Data.Type && Data.Type != EffectTypes.Transformed && (int)Data.Type != 177 && (int)Data.Type != 156)
        {
			return;
        }

		cancelApplication = true;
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
        // Reloading the model drops active abilities, so they are restored only when it is this
        // team's turn.
        if (TargetCharacter.TeamId == BattleSystem.CurrentBattle.BattleData.ActiveTeamId)
        {
            TargetCharacter.SetActiveAbilities();
        }
        GameObject model = TargetCharacter.GetWorldObject();
        if (model != null)
        {
            Animator anim = model.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play("Idle");
            }
        }
    }

    private void Trigger()
	{
		if (TargetCharacter == null)
        {
			return;
        }
		if (TargetCharacter.CachedAccount == null)
		{
			return;
		}
		if (TargetCharacter.CachedAccount.Team == null)
		{
			return;
		}
		if (TargetCharacter.CachedAccount.Team.Transforms == null)
		{
			TargetCharacter.CachedAccount.Team.Transforms = new System.Collections.Generic.List<BattleCharacterModel>();
		}

		// Begin by unloading the character.
		BattleEvents.CharacterUnloaded(TargetCharacter);

		// Cache the modeled unit to a team transformations list for use on death purge later on
		BattleCharacterModel model = TargetCharacter.CachedCharacter.Duplicate(false);

		// Cleanse all debuffs but death block out of the replacement
		TargetCharacter.RemoveAllEffectsExceptType(EffectTypes.AddHealBlock);

		// Load our new replacement character
		TorlaNex.MightAndMayhem.Client.Data.Character replacementData = GameMetadata.Characters[Mathf.FloorToInt(Potency)];

		// Evo persists through transmog when the replacement supports it
		int evolution = 1;
		if (replacementData.Evolutions.ContainsKey(TargetCharacter.CachedCharacter.Evolution))
		{
			evolution = TargetCharacter.CachedCharacter.Evolution;
		}

		// Reset health mod before adding new character
		TargetCharacter.CachedCharacter.HealthMod = 0;

		// Revive the character so that it works properly.
		TargetCharacter.Reanimate();

		// Transform - changed characters remain at same level
		SwapCharacterManager(BattleCharacterModelExtensions.BuildBattleCharacter(replacementData, TargetCharacter.CachedCharacter.Level, evolution, 1, TargetCharacter.CachedCharacter.BaseStatMultiplier, null));

		// If the cache already has the battle guid, then another transform has happened that cycle. Don't override it.
		foreach (BattleCharacterModel transformedModel in TargetCharacter.CachedAccount.Team.Transforms)
        {
			// Only the first original is kept, so a second transform in the same cycle still
			// reverts to the true original.
			if (transformedModel.BattleCharacterGuid == TargetCharacter.BattleCharacterGuid)
            {
				return;
            }
        }

		// Since we don't want the effects we currently have, clear them like transformation removing does
		model.StatusEffects.Clear();

		// Cache the model in the account's team data so that they will go back to their unbuffed form on death
		TargetCharacter.CachedAccount.Team.Transforms.Add(model);
	}

	private void LoadFX()
	{
		if (TargetCharacter == null)
        {
			return;
        }
		Debug.Log("Loading Ghost FX");
		// Waits for the model reload and the effect prefab before battle processing continues.
		BattleManager.DelayProcessing(2);

		BattleManager.LoadCharacter(TargetCharacter, true);
		// An empty or null FXOverride falls back to the Transmogrify prefab.
		GameObject fxTemplate = (GameObject)Resources.Load(string.Format("Cinematic/Prefabs/{0}", Data.FXOverride != null && Data.FXOverride.Length > 0 ? Data.FXOverride : "Transmogrify"));
		if (fxTemplate == null)
		{
			return;
		}
		Object.Instantiate(fxTemplate, TargetCharacter.GetWorldObject().transform.position, fxTemplate.transform.rotation);

		// Refresh visual health and AP
		BattleEvents.VisualHealthModified(TargetCharacter);
	}

	public void SwapCharacterManager(BattleCharacterModel data)
    {
		if (TargetCharacter == null)
        {
			return;
        }
		if (data == null)
		{
			return;
		}
		TargetCharacter.CachedCharacter.CharacterID = data.CharacterID;
		TargetCharacter.CachedCharacter.Power = data.Power;
		TargetCharacter.CachedCharacter.Level = data.Level;
		TargetCharacter.CachedCharacter.Evolution = data.Evolution;

		// Health handled differently for transformations, set mod to retain old health %
		float healthPercent = 1 - TargetCharacter.CachedCharacter.CurrentHealthRatio;
		TargetCharacter.CachedCharacter.Health = data.Health;
		TargetCharacter.CachedCharacter.HealthMod = Mathf.FloorToInt(data.Health * -healthPercent);

		TargetCharacter.Init();

		// Send an event to update things like health and stat bars.
		BattleEvents.CharacterHealthModified(TargetCharacter);
	}
}
