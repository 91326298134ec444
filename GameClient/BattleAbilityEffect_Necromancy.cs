/*
 * Tries to revive a fallen teammate when the owning character damages an enemy and leaves its
 * Defense at or below zero. The damage event rolls _Chance and picks the first dead teammate. The
 * next visual impact from the same source does the revive, with base Defense × _Multiplier. It
 * then restarts the idle animation after 1.85 seconds and refreshes the UI. Finally it resets
 * target and happened, so each pick is used once.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for necromancy effect
/// </summary>
public class BattleAbilityEffect_Necromancy : BattleAbilityEffect
{
	/// <summary>
	/// Dead teammate picked by the damage event and consumed by the next matching visual impact;
	/// null when none is pending.
	/// </summary>
	public CharacterManager target;
	
	public BattleAbilityEffect_Necromancy()
		: base()
	{		
	}
	
	/// <summary>
	/// Initialize the effect
	/// If need reference to the data, it can be acessed through abilityEffect reference
	/// </summary>
	/// <param name="src">Target of the effect</param>
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
		
		bm.OnVisualImpact += OnVisualImpact;
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float value)
	{
		if(Source.Disrupted())
			return;

		if(Source == src && !Source.isDead)
		{
			cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
			
			// NoChance forces the roll to -1, so any non-negative _Chance passes.
			if(BattleManager.NoChance)
				cachedRand = -1;
			
			if(cachedRand <= _Chance && targ.Defense <= 0 && !targ.SameTeam(Source))
			{
				// Scans in CharacterManagers order and keeps only the first dead teammate. The
				// source itself is alive here, so it is never picked. If no teammate is dead,
				// target and happened stay as they were.
				foreach(CharacterManager c in bm.CharacterManagers)
				{
					if(c.SameTeam(Source) && c.isDead)
					{
						happened = true;
						target = c;
						break;
					}
				}
			}
		}
	}
	
	public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		// target is tested through Unity's object-to-bool conversion, so a null or destroyed
		// object skips the revive.
		if(src == Source && target && happened)
		{
			target.Revive(Source, AbilityRef, target.CachedCharacter.Defense * _Multiplier);
			
			target.StartCoroutine(target._reIdle(target, 1.85f));
			
			if(AbilityRef.arrayPos.Count > 0)
			{
				int arrayPos = (int)AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
				BattleManager.FindHealthChange(arrayPos, string.Empty);
			}	
			
			target.UIBattleCharacterNode.UpdateStatusEffect();
			
			target = null;
			happened = false;
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnVisualImpact -= OnVisualImpact;
	}
}
