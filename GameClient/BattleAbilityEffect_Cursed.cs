/*
 * On the defeat of the source, as long as it isn't in the middle of a swap, a chance roll can
 * bring in a replacement. On success it adds the defeated character's ID to swappedDeaths under
 * the source's account, then calls CharacterLoader.SwapCharacter with fixed arguments and the
 * Bozra_Spawn prefab loaded from Resources.
 */
using System.Collections.Generic;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Cursed : BattleAbilityEffect
{

    public BattleAbilityEffect_Cursed()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnClientCharacterDefeated += new BattleManager.GlobalAction(OnClientCharacterDefeated);
    }

    public void OnClientCharacterDefeated(CharacterManager src)
    {
        // Swap Event
        if (Source == src)
        {
            if (!Source.isSwapping)
            {
                Debug.Log("Only getting called for Cursed");
                cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
                if (BattleManager.NoChance)
                    cachedRand = -1.0f;
                // A forfeit sets the roll to 100, which fails every chance below 100, so no swap
                // happens after a forfeit. This check comes after NoChance, so it overrides it.
                if (bm.PlayerForfeited || bm.OpponentForfeited)
                    cachedRand = 100.0f;
                if (cachedRand <= _Chance)
                {
                    // The account's list is created on its first swapped death, and each later
                    // death adds another character ID to it.
                    if (!BattleManager.Instance.swappedDeaths.ContainsKey(Source.CachedAccount.ID))
                    {
                        BattleManager.Instance.swappedDeaths.Add(Source.CachedAccount.ID, new List<int>());
                    }
                    BattleManager.Instance.swappedDeaths[Source.CachedAccount.ID].Add(Source.CachedCharacter.CharacterID);
                    CharacterLoader.SwapCharacter(1068, 1, 1, Source, (GameObject)Resources.Load("Cinematic/Prefabs/Bozra_Spawn"), AbilityRef, true, false);
                }
            }
        }
    }

    public void OnDestroy()
    {
        bm.OnClientCharacterDefeated -= new BattleManager.GlobalAction(OnClientCharacterDefeated);
    }
}
