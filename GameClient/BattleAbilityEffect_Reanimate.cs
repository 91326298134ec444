/*
 * Gives the owning character a chance to come back when it is defeated during a battle in progress
 * and is not disrupted. On a passing roll it completes every active status except STUN, removes
 * all effects, and reapplies this effect to itself. When the battle reports the owner reanimated,
 * a coroutine waits 1.85 seconds, sets the animator's Idle flag and clears isVisuallyDead. The
 * client-side defeat event refreshes the owner's status UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for reanimate
/// </summary>
public class BattleAbilityEffect_Reanimate : BattleAbilityEffect
{
	public BattleAbilityEffect_Reanimate()
		: base()
	{
	}
	
	/// <summary>
	/// Initialize the effect
	/// If need reference to the data, it can be acessed through abilityEffect reference
	/// </summary>
	/// <param name="src">Target of the effect</param>
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnCharacterDefeated += OnCharacterDefeated;
		bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
		bm.OnCharacterReanimated += OnCharacterReanimated;
	}
	
	public void OnCharacterDefeated(CharacterManager src)
	{
		if(Source != src)
			return;
		
		if(Source.Disrupted())
			return;
		
		if(!bm.InProgress)
			return;
		
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		if(cachedRand <= _Chance)
		{
			// Non-STUN statuses get CompleteEffect before RemoveAllEffects clears them, so their
			// completion logic runs; STUN is removed without it.
			foreach(StatusEffect s in Source.ActiveEffects)
			{
				if(s.Type != EffectTypes.STUN)
					s.CompleteEffect();
			}
				
			Source.RemoveAllEffects();
			
			Source.ApplyEffect(Source, (BattleAbilityEffect)this, AbilityRef);

		}
	}
	
	public void OnClientCharacterDefeated(CharacterManager src)
	{
		// Runs for any defeated character, since src is not compared with Source.
		Source.UIBattleCharacterNode.UpdateStatusEffect();
	}
	
	private void OnCharacterReanimated(CharacterManager src)
	{
		if(src == Source)
		{
			StartCoroutine(_reIdle(src, 1.85f));
		}
	}
	
	private IEnumerator _reIdle(CharacterManager target, float delay)
    {
        // The 1.85-second delay matches the one the other revive effects in this set pass to
        // _reIdle.
        yield return new WaitForSeconds(delay);
		
        target.WorldObject.GetComponent<Animator>().SetBool("Idle", true);
        target.isVisuallyDead = false;
    }
	
	public void OnDestroy()
	{
		bm.OnCharacterDefeated -= OnCharacterDefeated;
		bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
		bm.OnCharacterReanimated -= OnCharacterReanimated;
	}
}
