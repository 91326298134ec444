/*
 * Runs on the owning character's client-side defeat, provided neither side has forfeited. It shows
 * a sacrifice sprite and heals each wounded, living target chosen by the ability's targeting by
 * Source.Offense × _Multiplier. The health-change display is updated after each heal.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Heals wounded teammates when the source is defeated
/// </summary>
public class BattleAbilityEffect_Sacrifice : BattleAbilityEffect
{	
	public BattleAbilityEffect_Sacrifice()
		: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
	}
	
	public void OnClientCharacterDefeated(CharacterManager src)
	{
		if(Source == src && !bm.PlayerForfeited && !bm.OpponentForfeited)
		{
			BattleText.StaticSprite("sacrifice");
			
			// Targets are resolved at defeat time instead of reusing targets cached earlier.
			cachedTargets = AbilityRef.GetTargets(AbilityEffectRef, false);
	
			foreach(CharacterManager c in cachedTargets)
			{
				// Only wounded survivors qualify: Defense must be above zero and below base; e.g.
				// 30 of 100 qualifies, 0 or 100 does not.
				if(!c.isDead && c.Defense < c.CachedCharacter.Defense && c.Defense > 0)
				{
					c.ApplyHeal(Source, AbilityRef, Source.Offense * _Multiplier);
					
					if(AbilityRef.arrayPos.Count > 0)
					{
						int arrayPos = (int)AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
						
						BattleManager.FindHealthChange(arrayPos, string.Empty);
					}
				}
			}
		}
	}
	
	public void OnDestroy()
	{
		bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
	}
}
