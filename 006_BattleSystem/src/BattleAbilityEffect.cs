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
	}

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
