/*
 * Drives the opponent side of a battle. When the BattleManager announces a round start or the next
 * character for the opponent account, it gathers the castable abilities of that account's living
 * characters, picks one at random, waits, chooses a player character as target and activates the
 * ability. If nothing can be cast, it ends the round. Init must run first, since it caches the
 * BattleManager and subscribes both handlers; OnDestroy removes them. aiBattleAbilities is rebuilt
 * on each event and shared by the handlers, GetAbility and AddAIAbilities.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class AI_Simple : MonoBehaviour
{
    /// <summary>
    /// Cached BattleManager.Instance, set in Init; every handler here reads it.
    /// </summary>
    private BattleManager bm;

    /// <summary>
    /// Candidate abilities for the current opponent turn; AddAIAbilities clears and refills it,
    /// GetAbility takes one out.
    /// </summary>
    List<BattleAbility> aiBattleAbilities = new List<BattleAbility>();

    public void Init()
    {
        bm = BattleManager.Instance;
        bm.OnRoundStartOut  += this.OnRoundStartOut;    //subscibe to round loaded
        bm.OnCharacterNext  += this.OnCharacterNext;
    }

    public BattleAbility GetAbility()
    {
        //picks a random ability from the available ones
        if (aiBattleAbilities.Count > 0)
        {
            // The pick is removed from the list so a later call on the same list cannot return
            // that entry again; with three candidates the index comes from Rng.Next(0, 3).
            BattleAbility ba = aiBattleAbilities[bm.Rng.Next(0, aiBattleAbilities.Count)];
            aiBattleAbilities.Remove(ba);
            return ba;
        }
        else
            return null;
    }

    public void OnRoundStartOut(int AccountRefID)
    {
        // Only reacts when the event is for the opponent account, so the player's own turns are
        // ignored.
        if (AccountRefID == bm.CachedBattleData.GetOpponentAccount().ID)
        {
            aiBattleAbilities.Clear();
            AddAIAbilities(AccountRefID); //get abilities that belong to AI account!

            //if we have abilities
            if (aiBattleAbilities.Count > 0)
            {
                //cast ability
                BattleAbility ba = GetAbility();
                // The cast runs as a coroutine, so this handler returns at once and the ability
                // activates after at least 0.25 seconds.
                StartCoroutine(DelayCast(ba, 0.25f));
            }
            else //else end the round
            {
                // EndRound is only called while the battle is still in progress, so nothing is
                // ended once the battle has stopped.
                if (bm.InProgress)
                {
                    BattleManager.EndRound();
                }
            }
        }
    }

    public void OnCharacterNext(int AccountRefID)
    {
        if (AccountRefID == bm.CachedBattleData.GetOpponentAccount().ID)
        {
            // This path relies on AddAIAbilities alone to clear the list before refilling it.
            AddAIAbilities(AccountRefID);

            if (aiBattleAbilities.Count > 0)
            {
                BattleAbility ba = GetAbility();
                // Same cast path as at round start, with a 0.5 second base delay.
                StartCoroutine(DelayCast(ba, 0.5f));
            }
            else
            {
                if (bm.InProgress)
                {
                    BattleManager.EndRound();
                }
            }
        }
    }

    public void OnDestroy()
    {
        // Uses the bm set in Init, so the handlers come off the same BattleManager they were added
        // to.
        bm.OnRoundStartOut -= this.OnRoundStartOut;
        bm.OnCharacterNext -= this.OnCharacterNext;
    }

    /// <summary>
    /// Waits the base delay. Only when MissionID is -1 and the battle is not a sandbox does it wait
    /// again, for a random time scaled by how many non-player characters are still alive: more than
    /// one gives 1 to 3 seconds, otherwise 0.5 to 1.
    /// </summary>
    private System.Collections.IEnumerator DelayCast(BattleAbility ba, float delay)
    {
        yield return new WaitForSeconds(delay);

        //delay for tuting AI
        if (BattleManager.Instance.CachedBattleData.MissionID == -1
            && BattleManager.Instance.isSandboxBattle == false)
        {
            //the more characters the CPU takes the longer the delay
            if(BattleManager.Instance.CharacterManagers.Where(manager => !manager.isDead && manager.CachedAccount.ID != BattleManager.Instance.CachedBattleData.GetPlayerAccount().ID).ToList().Count > 1)
            {
                //add a random element to it (between 1 and 3)
                yield return new WaitForSeconds(MathUtils.GetRandomFloat(1, 3));
            }
            //if the player only has one character don't take as long
            else
            {
                //add a random element to it (between 0.5 and 1)
                yield return new WaitForSeconds(MathUtils.GetRandomFloat(0.5f, 1));
            }
        }

        // The target is stored on the BattleManager before Activate runs, so it is in place for
        // the cast; it is null when no player character qualifies.
        BattleManager.Instance.Targeted = GetSingleEnemy(ba);

        ba.Activate();
    }

    /// <summary>
    /// Collects living, targetable characters of the player account and returns one chosen by
    /// MathUtils.GetRandomInt, or null when there are none.
    /// </summary>
    public static CharacterManager GetRandomPlayerCharacter()
    {
        System.Collections.Generic.List<CharacterManager> list = new System.Collections.Generic.List<CharacterManager>();
        foreach (CharacterManager current in BattleManager.Instance.CharacterManagers)
        {
            if (!current.isDead && current.CachedAccount.ID == BattleManager.Instance.CachedBattleData.GetPlayerAccount().ID && !current.Untargettable)
            {
                list.Add(current);
            }
        }
        if (list.Count > 0)
        {
            int randomInt = MathUtils.GetRandomInt(0, list.Count);
            return list[randomInt];
        }
        return null;
    }

    /// <summary>
    /// Filters the player's living, targetable characters by what the ability does, then prefers
    /// high DangerScore. An ability with Purify or Rage skips targets with Shield or Stealth. One
    /// with Shield or Stealth, and neither of the first two, skips targets with Rage. Any other
    /// ability keeps all.
    /// </summary>
    public static CharacterManager GetSingleEnemy(BattleAbility ba)
    {
        bool purifiesOrRages = BattleAbility.AbilityHasEffectType(ba, EffectTypes.Purify);
        if (!purifiesOrRages)
        {
            purifiesOrRages = BattleAbility.AbilityHasEffectType(ba, EffectTypes.Rage);
        }
        bool shieldsOrStealths = BattleAbility.AbilityHasEffectType(ba, EffectTypes.Shield);
        if (!shieldsOrStealths)
        {
            shieldsOrStealths = BattleAbility.AbilityHasEffectType(ba, EffectTypes.Stealth);
        }
        List<CharacterManager> list = new List<CharacterManager>();
        foreach (CharacterManager current in BattleManager.Instance.CharacterManagers)
        {
            if (!current.isDead && current.CachedAccount.ID == BattleManager.Instance.CachedBattleData.GetPlayerAccount().ID && !current.Untargettable)
            {
                if (purifiesOrRages)
                {
                    if (!current.HasStatusEffect(EffectTypes.Shield) && !current.HasStatusEffect(EffectTypes.Stealth))
                    {
                        list.Add(current);
                    }
                }
                else if (shieldsOrStealths)
                {
                    if (!current.HasStatusEffect(EffectTypes.Rage))
                    {
                        list.Add(current);
                    }
                }
                else
                {
                    list.Add(current);
                }
            }
        }
        if (list.Count > 0)
        {
            //sort by danger score, highest first
            list = list.OrderByDescending(o => o.DangerScore).ToList();
            //target the most dangerous character that is below 60% defense
            foreach (CharacterManager item in list)
            {
                // Example: with danger-ordered targets at 90% and 50% of their base Defense, the
                // second one is returned.
                if ((item.Defense / item.CachedCharacter.Defense) < 0.6f)
                {
                    return item;
                }
            }
            //1 in 15 times the CPU will target a random character for more unpredictability
            int randNum = MathUtils.GetRandomInt(0, 15);

            if (randNum == 0)
            {
                int randomInt = MathUtils.GetRandomInt(0, list.Count);
                return list[randomInt];
            }
        }
        // Reached when no target is under 60% and the random roll missed, so the highest
        // DangerScore target is returned; null only when the filter left nobody.
        if (list.Count > 0)
        {
            return list[0];
        }
        return null;
    }

    /// <summary>
    /// Rebuilds aiBattleAbilities from every character of the given account with Defense above 0.
    /// It keeps abilities whose CanCast is true, except support-only ones, which are held back
    /// while the team is healthy.
    /// </summary>
    private void AddAIAbilities(int AccountRefID)
    {
        aiBattleAbilities.Clear();

        //add AI characters Abilities
        foreach (CharacterManager cm in bm.CharacterManagers)
        {
            //if character is alive
            if (cm.CachedAccount.ID == AccountRefID && cm.Defense > 0)
            {
                foreach (BattleAbility ab in cm.ActiveAbilities)
                {
                    if (ab.CanCast())
                    {
                        //skip healing abilities while the team is healthy
                        if ((BattleAbility.AbilityHasEffectType(ab, EffectTypes.Heal) ||
                            BattleAbility.AbilityHasEffectType(ab, EffectTypes.RemoveStatus) ||
                            BattleAbility.AbilityHasEffectType(ab, EffectTypes.Transmutate)) &&
                            !BattleAbility.AbilityHasEffectType(ab, EffectTypes.Damage) &&
                            !BattleAbility.AbilityHasEffectType(ab, EffectTypes.Poison))
                        {
                            // Starts at 1, so with no teammate below full Defense both skip
                            // thresholds are exceeded.
                            float leastDefense = 1;
                            float tempDef = 1;
                            foreach(CharacterManager teammate in bm.CharacterManagers)
                            {
                                if(teammate.SameTeam(cm))
                                { 
                                    tempDef = teammate.Defense / teammate.CachedCharacter.Defense;
                                    if (tempDef < leastDefense)
                                        leastDefense = tempDef;
                                }
                            }
                            //if the ability costs 1-2AP and the weakest teammate has more than 85% defense, skip
                            if (ab.APCost >= 1 && ab.APCost < 3
                                && leastDefense > 0.85f)
                                continue;
                            //if the ability costs more than 2AP and the weakest teammate has more than 60% defense, skip
                            else if (ab.APCost >= 3 && leastDefense > 0.6f)
                                continue;
                        }
                        // Example: a 2 AP heal with the weakest teammate at 0.9 is skipped and at
                        // 0.8 is added; a 3 AP heal needs the weakest at 0.6 or lower; a 0 AP heal
                        // passes both checks.
                        aiBattleAbilities.Add(ab);
                    }
                }
            }
        }
    }
}
