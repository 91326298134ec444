/*
 * Makes the ability spend all remaining action points and raises its damage for each point beyond
 * its normal cost. SetMultiplier recomputes APCost and the multipliers of the DAMAGE effects. It
 * runs at init and at each round start. It also runs after any completed ability while AP remain,
 * and when the owner is selected, which also updates the cost label.
 */
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

/// <summary>
/// BattleAbilityEffect for Rampage
/// </summary>
public class BattleAbilityEffect_Rampage : BattleAbilityEffect
{
	/// <summary>
	/// Assigned after the first SetMultiplier call in Init, so it holds the APCost that call
	/// produced; SetMultiplier treats it as the base cost.
	/// </summary>
	int oldAP;
	public BattleAbilityEffect_Rampage()
		: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnAbilityComplete += OnAbilityComplete;
		bm.OnCharacterSelected += OnCharacterSelected;
		bm.OnRoundStartOut += OnRoundStartOut;
		SetMultiplier();
		
		oldAP = AbilityRef.AbilityRef.APCost;
		
	}
	
	public void OnRoundStartOut(int AccountRefID)
	{
		SetMultiplier();
	}
	
	public void OnDestroy()
	{
		bm.OnAbilityComplete -= OnAbilityComplete;		
		bm.OnCharacterSelected -= OnCharacterSelected;
		bm.OnRoundStartOut -= OnRoundStartOut;
	}
	
	public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
	{
		if(bm.AP > 0)
		{
			SetMultiplier();
		}
	}
	
	public void OnCharacterSelected(CharacterManager src)
	{		
		if(Source == src && bm.AP > 0)
		{
			SetMultiplier();
			
			if(AbilityRef.iBattleAbilityRef != null && AbilityRef.iBattleAbilityRef._APCost != null)
				AbilityRef.iBattleAbilityRef._APCost.text = AbilityRef.APCost.ToString();
		}
	}
	
	private void SetMultiplier()
	{
		// Cost is the larger of (remaining AP minus the modifier) and (base cost plus the
		// modifier). For example, AP 5, oldAP 2 and modifier 0 give cost 5 and newAP 3. With AP 1
		// the cost stays 2 and newAP is 0.
		AbilityRef.APCost = Mathf.Max(bm.AP - AbilityRef.APCostMod, oldAP + AbilityRef.APCostMod);
		
		int newAP = Mathf.Max(0, bm.AP - (oldAP + AbilityRef.APCostMod));

		foreach(BattleAbilityEffect bae in AbilityRef.BattleAbilityEffects)
		{
			if(bae.AbilityEffectRef.EffectType == EffectTypes.DAMAGE)
			{
				bae._Multiplier = bae.AbilityEffectRef.Multiplier;
				// Resets to the data multiplier before adding, so repeated calls never compound;
				// e.g. 1.0 + 3 × 0.5 = 2.5.
				bae._Multiplier += newAP * AbilityEffectRef.Multiplier;
			}
		}
	}
}
