/*
 * Scales the potency of each Health or HealthFlow status added to its source by _Multiplier.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Berserker : BattleAbilityEffect
{
	// Use this for initialization
	public BattleAbilityEffect_Berserker() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnStatusEffectAdded += OnStatusEffectAdded;
	}
	
	public void OnStatusEffectAdded(CharacterManager src, StatusEffect se)
	{
		// Statuses added to other characters are left alone.
		if (Source == src)
		{
			if (se.Type == EffectTypes.Health || se.Type == EffectTypes.HealthFlow)
			{
				// Applied once per added status: Potency 20 with _Multiplier 2 becomes 40.
				se.Potency *= this._Multiplier;
				UnityEngine.Debug.Log("Post Doubling Potency [" + se.Potency + "]");
			}
		}
	}
	
	public void OnDestroy()
	{
		bm.OnStatusEffectAdded -= OnStatusEffectAdded;
	}
}
