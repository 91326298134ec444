/*
 * Lowers its ability's AP cost by one for each shielded member of the caster's team. Init records
 * the cost from the ability data and subscribes to round start, ability completion and character
 * selection. Each of these recomputes the cost through SetAP, and OnDestroy unsubscribes them.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_APBoost : BattleAbilityEffect
{
	int oldAP;

	public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);

		bm.OnCharacterSelected += OnCharacterSelected;
		bm.OnRoundStartOut += OnRoundStartOut;
		bm.OnAbilityComplete += OnAbilityComplete;

		oldAP = AbilityRef.AbilityRef.APCost;
	}

	public void OnRoundStartOut(int AccountRefID)
	{
		SetAP();
	}

	public void OnDestroy()
	{
		bm.OnCharacterSelected -= OnCharacterSelected;
		bm.OnRoundStartOut -= OnRoundStartOut;
		bm.OnAbilityComplete -= OnAbilityComplete;
	}

	public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
	{
		if (bm.AP > 0)
		{
			SetAP();
		}
	}

	public void OnCharacterSelected(CharacterManager src)
	{
		if (Source == src && bm.AP > 0)
		{
			SetAP();
			
			// Selecting the caster also shows the new cost on the ability's AP label, if that
			// label exists.
			if(AbilityRef.iBattleAbilityRef != null && AbilityRef.iBattleAbilityRef._APCost != null)
			{
				AbilityRef.iBattleAbilityRef._APCost.text = AbilityRef.APCost.ToString();
			}
		}
	}

	private void SetAP()
	{
		int numShielded = 0;

		// Starting from the recorded cost keeps repeated calls from stacking: with a cost of 5 and
		// two shielded teammates, every call ends at 3.
		AbilityRef.APCost = oldAP;

		foreach (var teammate in bm.CharacterManagers)
		{
			if(teammate.SameTeam(Source) && teammate.HasStatusEffect(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Shield))
			{
				numShielded++;
				Debug.Log("found a shielded teammate [" + numShielded + "]");
			}
		}
		AbilityRef.APCost -= numShielded;
	}
}
