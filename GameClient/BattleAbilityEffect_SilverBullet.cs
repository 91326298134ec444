using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for SilverBullet effect
/// </summary>
public class BattleAbilityEffect_SilverBullet : BattleAbilityEffect
{
	public BattleAbilityEffect_SilverBullet()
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
		
		bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
	}
	
	public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float amount)
	{
		// Only hits from this effect's own ability on monster targets are scaled, using the data
		// multiplier, e.g. 30 damage at 1.5 becomes 45.
		if(targ.CachedCharacter.GetBaseCharacter().CharacterRace == CharacterRaces.MONSTER && ability == AbilityRef)
		{
			amount = amount * AbilityEffectRef.Multiplier;
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
	}
}
