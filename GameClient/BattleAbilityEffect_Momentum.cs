/*
 * Heals the owning character when it drops an enemy's Defense to zero or below while its own
 * Defense is below base. The heal is base Defense × _Multiplier. The damage event applies the heal
 * and sets happened. The matching visual-impact event clears happened and shows the heal through
 * FindHealthChange. That event uses the ability's last arrayPos entry, so it must follow the
 * damage event.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for momentum
/// </summary>
public class BattleAbilityEffect_Momentum : BattleAbilityEffect
{
	public BattleAbilityEffect_Momentum()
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
		
		// A ratio below 1 means the source is under full Defense; e.g. 40/100 = 0.4 passes,
		// 100/100 fails. Friendly targets and a dead source never trigger. A base Defense of 100
		// with multiplier 0.2 heals 20.
		if(Source == src && targ.Defense <= 0 && !targ.SameTeam(Source) && Source.Defense / Source.CachedCharacter.Defense < 1 && !Source.isDead)
		{
			happened = true;
			Source.ApplyHeal(Source, AbilityRef, Source.CachedCharacter.Defense * _Multiplier);
		}
	}
	
	public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		if(src != Source)
			return;
		
		if(!happened)
			return;
		happened = false;

		// Only the most recent arrayPos entry is shown; an empty list skips the display.
		if(AbilityRef.arrayPos.Count > 0)
		{
			int arrayPos = (int)AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
			BattleManager.FindHealthChange(arrayPos, "iS_Momentum");
		}	
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnVisualImpact -= OnVisualImpact;
	}
}
