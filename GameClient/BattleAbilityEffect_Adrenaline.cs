/*
 * Gives the caster Adrenaline stacks in proportion to its lost defense whenever its health
 * changes. Each successful roll clears earlier stacks before applying new ones, and OnDestroy
 * unsubscribes and clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using System.Linq;

public class BattleAbilityEffect_Adrenaline : BattleAbilityEffect
{
	public override void Init (CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		Source.OnHealthModified += OnHealthModified;
	}

	public void OnHealthModified(CharacterManager src)
	{
		if(src == null || src != Source)
		{
			return;
		}

		if(Source.Defense <= 0)
		{
			return;
		}

		if(Source.Disrupted())
		{
			return;
		}

		cachedRand = (float) BattleManager.Instance.Rng.NextDouble();

		if(cachedRand <= _Chance)
		{
			// Stacks are cleared before the zero check, so a successful roll at full defense
			// leaves none.
			removePreviousAdrenalines();

			// A current-to-full defense ratio of 0.3 gives 0.7; with _BaseValue 10, the cast below
			// truncates this to seven applications.
			float percentDamaged = 1 - (Source.Defense / Source.CachedCharacter.Defense);

			if(percentDamaged == 0)
			{
				return;
			}
			
			int AmountToApply = (int)(percentDamaged * _BaseValue);
			
			for (int i = 0; i < AmountToApply; i ++)
			{
				Source.ApplyEffect(Source, this, AbilityRef);
			}
		}
	}

	private void removePreviousAdrenalines()
	{
		IEnumerable<StatusEffect> result = from item in Source.ActiveEffects where item.Type == TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Adrenaline select item;
		int itemCount = result.Count();
		for (int i = 0; i < itemCount; i ++)
		{
			// The query is evaluated again on each pass, so index 0 is the first stack still
			// present.
			Source.RemoveEffect(result.ToList()[0]);
		}
	}

	public void OnDestroy()
	{
		Source.OnHealthModified -= OnHealthModified;
		removePreviousAdrenalines();
	}
}
