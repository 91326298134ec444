using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using System.Linq;

/// <summary>
/// Base for ability effects: Init copies the data record's values into fields, SetTargets picks
/// targets, AffectTarget shakes each target's UI node.
/// </summary>
public class BattleAbilityEffect : MonoBehaviour
{
	public CharacterManager Source;//source of the effect
	
	public TorlaNex.MightAndMayhem.Client.Data.AbilityEffect AbilityEffectRef;
	public BattleAbility AbilityRef;

	//cached
	protected BattleManager bm;	//reference to the battle manager
	
	//read from AbilityEffectRef
	public float _BaseValue;
	public float _Chance;	
	public float _Multiplier;
	public int _EffectID;
	public EffectTypes _EffectType;
	public TargetingRestrictions _TargetRestrictions;
	public TargetingMethods _TargetMethod;

	public bool happened;

	public float cachedRand; //cached random float

	public List<CharacterManager> cachedTargets = new List<CharacterManager>();//cached targets for this effect

	/// <summary>
	/// Each null check returns early, leaving later fields unset and bm uncached, so subclasses
	/// that use bm after base.Init will fail.
	/// </summary>
	public virtual void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		if (src == null)
		{
			Debug.Log("Source is null in BattleAbilityEffect");
			return;
		}

		Source = src;

		if (ability == null)
		{
			Debug.Log("AbilityRef is null in BattleAbilityEffect");
			return;
		}
		
		AbilityRef = ability;
		
		if(abilityEffect == null)
		{
			Debug.Log("AbilityEffectRef null in Init");
			return;
		}
		
		AbilityEffectRef = abilityEffect;
		_BaseValue = AbilityEffectRef.BaseValue;
		_Chance = AbilityEffectRef.Chance;
		_Multiplier = AbilityEffectRef.Multiplier;
		_EffectID = AbilityEffectRef.EffectID;
		_EffectType = AbilityEffectRef.EffectType;
		_TargetMethod = AbilityEffectRef.TargetingMethod;
		_TargetRestrictions = AbilityEffectRef.TargetingRestriction;
		
		bm = BattleManager.Instance; //cache the reference

		Init(ability, abilityEffect);
	}

	#region Model-based version
	// Names of the same state in effects written against the model-based version of this class.
	public CharacterManager SourceCharacter { get { return Source; } set { Source = value; } }
	public BattleAbility SourceAbility { get { return AbilityRef; } set { AbilityRef = value; } }
	public TorlaNex.MightAndMayhem.Client.Data.AbilityEffect EffectData { get { return AbilityEffectRef; } }
	public EffectTypes EffectType { get { return _EffectType; } }
	public int EffectId { get { return _EffectID; } }
	public float Multiplier { get { return _Multiplier; } }
	public float BaseValue { get { return _BaseValue; } }

	/// <summary>
	/// The account of the effect's caster.
	/// </summary>
	public int TeamId
	{
		get { return Source == null ? 0 : Source.TeamId; }
	}

	/// <summary>
	/// The caster's offense at its level and evolution, before changes in battle.
	/// </summary>
	public float BasePotency
	{
		get { return Source == null ? 0f : Source.CachedCharacter.GetBaseCharacter().GetOffense(Source.CachedCharacter.Level, Source.CachedCharacter.Evolution); }
	}

	/// <summary>
	/// The caster's current offense times the effect's multiplier.
	/// </summary>
	public float Potency
	{
		get { return Source == null ? 0f : Source.Offense * _Multiplier; }
	}

	/// <summary>
	/// Runs after the fields are set up; effects subscribe to battle events here.
	/// </summary>
	public virtual void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
	}

	/// <summary>
	/// Undoes what Init hooked up; runs when the effect is destroyed.
	/// </summary>
	public virtual void Remove()
	{
	}

	void OnDestroy()
	{
		Remove();
	}

	/// <summary>
	/// The chance of the effect against the target, after listeners have adjusted it.
	/// </summary>
	public float GetChance(CharacterManager target = null)
	{
		float chance = _Chance;
		BattleEvents.AbilityEffectExecutionChanceRequest(this, target, ref chance);
		return chance;
	}

	/// <summary>
	/// Rolls the battle's random source against the chance; always true under NoChance.
	/// </summary>
	public bool WillExecute(CharacterManager target = null)
	{
		cachedRand = BattleManager.NoChance ? -1f : BattleManager.Instance.GetRandomFloat();
		return cachedRand <= GetChance(target);
	}

	/// <summary>
	/// Runs the effect on each of its targets (found again, around primaryTarget, when
	/// resetTargets is set): ExecuteLogic where the roll succeeds, ExecutionFailed elsewhere or
	/// when cancelExecution is set (listeners of BattleEvents.OnAbilityEffectActivated may set it).
	/// Returns whether it executed on any target.
	/// </summary>
	public virtual bool Activate(CharacterManager primaryTarget = null, bool resetTargets = true, bool cancelExecution = false)
	{
		if (resetTargets && AbilityRef != null)
		{
			cachedTargets = AbilityRef.GetTargets(this, primaryTarget, true);
		}

		BattleEvents.AbilityEffectActivated(this, primaryTarget, ref cancelExecution);

		bool executed = false;
		foreach (CharacterManager target in cachedTargets.ToList())
		{
			bool success = !cancelExecution && WillExecute(target);
			if (success)
			{
				ExecuteLogic(target);
				executed = true;
			}
			else
			{
				ExecutionFailed(target);
			}
			BattleEvents.AbilityEffectComplete(this, target, success);
		}
		return executed;
	}

	public virtual void ExecuteLogic(CharacterManager target)
	{
		BattleEvents.AbilityEffectLogicExecuted(this, target);
	}

	public virtual void ExecutionFailed(CharacterManager target)
	{
		BattleEvents.AbilityEffectLogicFailed(this, target);
	}

	/// <summary>
	/// Effects of that version put their logic in ExecuteLogic; casting runs it through Activate.
	/// </summary>
	bool HasExecuteLogic
	{
		get { return GetType().GetMethod("ExecuteLogic", new System.Type[] { typeof(CharacterManager) }).DeclaringType != typeof(BattleAbilityEffect); }
	}
	#endregion

	public virtual void SetTargets()
	{
		// Targets are chosen once and reused by AffectTarget and subclasses until SetTargets runs
		// again.
		cachedTargets = AbilityRef.GetTargets(AbilityEffectRef, true);
	}

	public virtual void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		// Only resets when both the caster and the ability match this effect's own.
		if(src == Source && ability == AbilityRef)
		{
			happened = false;

			if (HasExecuteLogic)
			{
				Activate(null, false);
			}
		}
	}

	public virtual void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		if (Source == src && AbilityRef == ability)
		{
			foreach (var item in cachedTargets)
			{
				// Targets without a UI node are skipped, so the effect still runs without visuals.
				if (item.UIBattleCharacterNode != null && item.UIBattleCharacterNode.gameObject != null)
				{
					// Ignoring timescale keeps the shake playing while the game is paused or
					// slowed.
					iTween.ShakeScale(item.UIBattleCharacterNode.gameObject, iTween.Hash("amount", new Vector3(0.3f, 0.3f, 0), "time", 0.4f, "ignoretimescale", true));
				}
			}
		}
	}
}
