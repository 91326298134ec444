/*
 * Rolls once per non-null, living, non-evading target of its own ability, but applies its status
 * only to targets whose base character race equals Race; AffectTarget then runs matching active
 * statuses and writes debug logs as it goes.
 */
using System;
using System.Linq;
using System.Timers;

using UnityEngine;
using Newtonsoft.Json;


using TorlaNex.Network;
using TorlaNex.Authentication.Client;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using Newtonsoft.Json.Linq;

public class BattleAbilityEffect_ApplyEffectRace : BattleAbilityEffect
{
	/// <summary>
	/// Compared with GetBaseCharacter().CharacterRace of each target.
	/// </summary>
	public CharacterRaces Race;
	
	public BattleAbilityEffect_ApplyEffectRace()
	{
	}

	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		base.PerformLogic(src, ability);
		
		if (Source == src && AbilityRef == ability && src.Evaded == false)
		{
			// The source, if targeted, is handled last.
			cachedTargets = cachedTargets.OrderBy(o => (o == Source)).ToList();
			
			foreach (CharacterManager charM in cachedTargets)
			{
				// Don't do anything if either are dead or evading
				if (charM != null && !charM.isDead && !charM.Evading)
				{	
					cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
					
					if (BattleManager.NoChance)
						cachedRand = -1;
					
					// The roll and happened come before the race test, so a pass on a wrong-race
					// target still sets happened.
					if (cachedRand < _Chance)
					{
						happened = true;
						if (charM.CachedCharacter.GetBaseCharacter().CharacterRace == Race)
							charM.ApplyEffect(Source, this, AbilityRef);
					}
				}
			}
		}
	}
	
	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		if (Source == src && AbilityRef == ability)
		{				
			UnityEngine.Debug.Log("Affect target first check");
			foreach (CharacterManager charM in cachedTargets)
			{
				// Once happened is set, matching statuses run on every cached target.
				if (happened)
				{
					UnityEngine.Debug.Log("Oh, it happened");
					foreach (StatusEffect se in charM.ActiveEffects)
					{
						UnityEngine.Debug.Log("Coulpe of SE's in AE");
						if (se.Type == AbilityEffectRef.EffectType)
						{
							UnityEngine.Debug.Log("SE Affect Target");
							se.AffectTarget(charM, ability);
						}
					}
				}
			}
		}
	}
}
