/*
 * When its source is defeated outside a swap, rolls once and on a pass records the character in
 * swappedDeaths under its account, then swaps it through CharacterLoader.SwapCharacter with a
 * spawn cinematic.
 */
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Blessed : BattleAbilityEffect
{
	// Use this for initialization
	public BattleAbilityEffect_Blessed() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
	}
	
	public void OnClientCharacterDefeated(CharacterManager src)
	{
		if(Source == src && Source.isSwapping != true)
		{
			cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
			if (BattleManager.NoChance)
				cachedRand = -1;
			
			// Set after the NoChance override, so a forfeit by either side makes the roll 100,
			// which fails unless _Chance is at least 100.
			if (bm.PlayerForfeited || bm.OpponentForfeited){ //They Forfeit lol
				cachedRand = 100f;
			}
			
			if (cachedRand <= _Chance)
			{		
				// The per-account list is created on first use; each pass appends another
				// character ID.
				if (!BattleManager.Instance.swappedDeaths.ContainsKey(Source.CachedAccount.ID))
					BattleManager.Instance.swappedDeaths.Add(Source.CachedAccount.ID, new List<int>());
				
				BattleManager.Instance.swappedDeaths[Source.CachedAccount.ID].Add(Source.CachedCharacter.CharacterID);
				
				CharacterLoader.SwapCharacter(1067, 1, 1 /*Cinematics 1*/, Source, (GameObject)Resources.Load("Cinematic/Prefabs/Vozra_Spawn"), this.AbilityRef, true, false);
			}
		}
	}
	
	public void OnDestroy()
	{
		bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
	}
}
