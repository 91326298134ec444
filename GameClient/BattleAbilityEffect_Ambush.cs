/*
 * After its caster completes the owning ability, it rolls once against the effect's chance. On
 * success it applies the effect to each cached target that is alive and did not evade.
 * AffectTarget then runs the matching status effects on those targets and refreshes their status
 * display.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Ambush : BattleAbilityEffect
{
	public override void Init (CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		bm.OnAbilityComplete += OnAbilityComplete;
	}

	void OnDestroy ()
	{
		// bm stays null when base Init returns early on a null argument.
		if (bm != null)
		{
			bm.OnAbilityComplete -= OnAbilityComplete;
		}
	}
	
	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		base.PerformLogic (src, ability);
	}

	public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
	{
		if(src != Source)
		{
			return;
		}

		if(ability != AbilityRef)
		{
			return;
		}

		cachedRand = (float) BattleManager.Instance.Rng.NextDouble();

		if(cachedRand <= _Chance)
		{
			foreach (CharacterManager item in cachedTargets)
			{
				if(!item.isDead && !item.Evaded)
				{
					item.ApplyEffect(Source, this, AbilityRef);
				}
			}
		}
	}

	public override void AffectTarget (CharacterManager src, BattleAbility ability)
	{
		// Reuses cachedRand from the latest roll instead of rolling again, so it acts only when
		// that roll succeeded.
		if (Source == src && AbilityRef == ability && cachedRand <= _Chance)
		{
			foreach (CharacterManager target in cachedTargets)
			{
				foreach (StatusEffect item in target.ActiveEffects)
				{
					if(item.Type == AbilityEffectRef.EffectType)
					{
						item.AffectTarget(target, ability);

						if (target != null)
						{
							target.UIBattleCharacterNode.UpdateStatusEffect();
						}
					}
				}
			}
		}
	}
}
