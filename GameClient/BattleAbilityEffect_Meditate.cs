/*
 * Reapplies this effect to its own character at the start of its account's round, but only if no
 * positive damage hit that character since the previous such round start. The damage event sets
 * the damaged flag and the owner's round start clears it. The flag starts true, so the first owned
 * round start only clears it. Init subscribes three battle-manager events and OnDestroy removes
 * them.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Gives defense back after not taking damage
/// </summary>
public class BattleAbilityEffect_Meditate : BattleAbilityEffect
{
	private bool damaged = true;
	
	public BattleAbilityEffect_Meditate()
		: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnRoundStartOut += OnRoundStartOut;
		bm.OnRoundEndIn += OnRoundEndIn;
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
	}
	
	/// <summary>
	/// Example: at the first owned round start the flag is cleared. If no hit lands before the next
	/// owned round start, that round start applies the effect. A hit of amount 0 never sets the
	/// flag.
	/// </summary>
	public void OnRoundStartOut(int AccountRefID)
	{
		if(Source.CachedAccount.ID == AccountRefID)
		{
			if(!damaged)
				Source.ApplyEffect(Source, (BattleAbilityEffect)this, AbilityRef);
			else
				damaged = false;
		}
	}
	
	public void OnRoundEndIn(int AccountRefID)
	{
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
	{
		if(targ == Source && amount > 0)
		{
			damaged = true; 
		}
	}
	
	public void OnDestroy()
	{
		bm.OnRoundStartOut -= OnRoundStartOut;
		bm.OnRoundEndIn -= OnRoundEndIn;
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
	}
}
