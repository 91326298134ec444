using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;


/// <summary>
/// Statue effect
/// </summary>
public class BattleAbilityEffect_Statue : BattleAbilityEffect_ApplyEffectOnDmgTaken
{
	public BattleAbilityEffect_Statue()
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
		
		// Set after base.Init so the on-damage-taken handler applies the statue effect to the
		// source.
		effectToApply = "Statue";
	}
}
