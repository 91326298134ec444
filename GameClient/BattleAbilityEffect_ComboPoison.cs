using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Adds poison to each target, and its strength grows with every ComboPoison status the source
/// holds; the stacks are cleared once the ability completes.
/// </summary>
public class BattleAbilityEffect_ComboPoison : BattleAbilityEffect
{
	public BattleAbilityEffect_ComboPoison()
	{
	}

	public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		bm.OnAbilityComplete += OnAbilityComplete;
	}

	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		base.PerformLogic(src, ability);

		if (Source == src && AbilityRef == ability && !src.Evaded)
		{

			// OrderBy puts false before true, so the source is handled after every other target.
			cachedTargets = cachedTargets.OrderBy((o) => o == Source).ToList();
			foreach (CharacterManager targ in cachedTargets)
			{
				if (!targ.isDead && !targ.Evading)
				{
					cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
					if (BattleManager.NoChance)
						cachedRand = -1.0f;
					// When NoChance is set the roll becomes -1, which is below any chance, so the
					// effect always lands.
					if (cachedRand < _Chance)
					{
						happened = true;

						var potency = _Multiplier;
						foreach (StatusEffect effect in Source.ActiveEffects)
						{
							if (effect.Type == EffectTypes.ComboPoison)
							{
								// This adds to a local value, so the field keeps its base. With a
								// base of 1.0, a step of 0.5 and two stacks, the potency is 2.0
								// times Offense for every target.
								potency += AbilityEffectRef.Multiplier;
							}
						}

						targ.ApplyEffect(Source, (BattleAbilityEffect)this, AbilityRef, "Poison", potency * Source.Offense);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only a non-passive ability of this source runs this. _Multiplier keeps its base while the
	/// stacks are removed.
	/// </summary>
	public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
	{
		// Remove the combo stacks when the ability is complete
		if (src == Source && ability.AbilityRef.AbilityType != AbilityTypes.Passive && ability == AbilityRef)
		{
			// The stacks are gathered first because removing them while looping over ActiveEffects
			// would change the collection during the loop.
			List<StatusEffect> seToRemove = new List<StatusEffect>();

			foreach (StatusEffect se in Source.ActiveEffects)
			{
				Debug.Log("Types [" + se.Type.ToString() + "]");
				if (se.Type == EffectTypes.ComboPoison)
				{
					seToRemove.Add(se);
				}
			}

			foreach (StatusEffect se in seToRemove)
			{
				Source.RemoveEffect(se);
				UnityEngine.Object.Destroy(se);
			}
		}
	}

	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		if (Source == src && AbilityRef == ability)
		{
			foreach (CharacterManager targ in cachedTargets)
			{
				if (happened)
				{
					foreach (StatusEffect se in targ.ActiveEffects)
					{
						if (se.Type == base.AbilityEffectRef.EffectType)
						{
							se.AffectTarget(targ, ability);
						}
					}
				}
			}
		}
	}

	public void OnDestroy()
	{
		bm.OnAbilityComplete -= OnAbilityComplete;
	}
}
