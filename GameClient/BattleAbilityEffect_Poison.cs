/*
 * Applies poison through the current-offense base class, then shows a floating poison sprite for
 * the source's ability when happened is set and the stored roll met _Chance.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Poison effect
/// </summary>
public class BattleAbilityEffect_Poison : BattleAbilityEffect_ApplyEffectCurrentOffense
{
	public BattleAbilityEffect_Poison()
		: base()
	{
		
	}
	
	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		base.AffectTarget(src, ability);
		
		if(Source == src && AbilityRef == ability && cachedRand <= _Chance)
		{
			foreach(CharacterManager c in cachedTargets)
			{
				// happened is cleared after the first sprite, so each activation shows at most one
				// sprite, on the first cached target.
				if(happened)
				{
					BattleText.FloatingSprite(c, "poison", .25f);
					
					happened = false;
				}
			}
		}
	}
}
