using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for OffBoost effect
/// </summary>
public class BattleAbilityEffect_OffBoost : BattleAbilityEffect
{
	public BattleAbilityEffect_OffBoost()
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
		
		bm.OnBattleStartOut += OnBattleStartOut;
	}
	
	public void OnBattleStartOut()
	{
		// Uses the base offense for the character's level and evolution, so the bonus does not
		// compound on earlier boosts. E.g. base 100 with multiplier 1.2 adds 20.
		float origOff = Source.CachedCharacter.GetBaseCharacter().GetOffense(Source.CachedCharacter.Level, Source.CachedCharacter.Evolution);
		
		float toAdd = (_Multiplier - 1) * origOff;
		
		Source.CachedCharacter.Offense += toAdd;
		
		Source.Offense = Source.CachedCharacter.Offense;
		
		// Unsubscribes itself so the boost is applied only once per battle.
		bm.OnBattleStartOut -= OnBattleStartOut;
	}
}
