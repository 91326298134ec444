using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// Base of the AIs that play an account in battle. At the start of each of its turns the battle
/// manager has it list every legal move (Options), score them (ProcessOptions) and make one
/// (PerformLogic).
/// </summary>
public abstract class AI : MonoBehaviour
{
    private static List<AI> activeAIs = new List<AI>();

    public List<BattleOption> Options = new List<BattleOption>();
    public int TeamId;
    public BattleAccountModel CachedAccount;

    /// <summary>
    /// Returns null when no AI plays the account.
    /// </summary>
    public static AI GetAIForAccount(int accountId)
    {
        return activeAIs.FirstOrDefault(ai => ai != null && ai.TeamId == accountId);
    }

    /// <summary>
    /// A null account means the local player's.
    /// </summary>
    public void Init(BattleAccountModel account)
    {
        CachedAccount = account;
        TeamId = account == null ? Account.AccountID : account.ID;
        if (!activeAIs.Contains(this))
        {
            activeAIs.Add(this);
        }
    }

    void OnDestroy()
    {
        activeAIs.Remove(this);
    }

    /// <summary>
    /// Scores Options and drops those not to be used.
    /// </summary>
    public abstract void ProcessOptions();

    /// <summary>
    /// Makes one move from Options, or ends the round.
    /// </summary>
    public abstract void PerformLogic();

    /// <summary>
    /// One option per castable ability of each usable character: one per reachable target for an
    /// ability aimed at one character, otherwise one without a target. The team's battle boost
    /// is listed with an empty source.
    /// </summary>
    public void BuildOptions()
    {
        Options.Clear();
        BattleManager bm = BattleManager.Instance;

        foreach (CharacterManager cm in bm.CharacterManagers)
        {
            if (!CanUseCharacter(cm, true))
            {
                continue;
            }

            foreach (BattleAbility ability in cm.ActiveAbilities)
            {
                if (!CanUseAbility(ability))
                {
                    continue;
                }

                if (ability.IsSingleTarget)
                {
                    foreach (CharacterManager target in bm.CharacterManagers)
                    {
                        if (CanTargetCharacter(ability, target))
                        {
                            Options.Add(new BattleOption(ability.AbilityRef.ID, cm.BattleCharacterGuid, target.BattleCharacterGuid));
                        }
                    }
                }
                else
                {
                    Options.Add(new BattleOption(ability.AbilityRef.ID, cm.BattleCharacterGuid));
                }
            }
        }

        if (bm.BattleBoosts.ContainsKey(TeamId) && CanUseAbility(bm.BattleBoosts[TeamId]))
        {
            Options.Add(new BattleOption(bm.BattleBoosts[TeamId].AbilityRef.ID, Guid.Empty));
        }
    }

    /// <summary>
    /// A living character of this AI's account; with requireCastable, one that can cast something
    /// now.
    /// </summary>
    public bool CanUseCharacter(CharacterManager cm, bool requireCastable)
    {
        if (cm == null || cm.CachedAccount == null || cm.CachedAccount.ID != TeamId)
        {
            return false;
        }
        if (cm.isDead || cm.isBattleBoostCharacter)
        {
            return false;
        }
        return !requireCastable || cm.CanCastAbility();
    }

    public bool CanUseAbility(BattleAbility ability)
    {
        if (ability == null || ability.Source == null || ability.Source.CachedAccount == null)
        {
            return false;
        }
        return ability.Source.CachedAccount.ID == TeamId && ability.CanCast();
    }

    /// <summary>
    /// Whether the ability's first effect may be aimed at the character: an enemy for abilities
    /// that only hit enemies, a teammate for those that only help, and the effect's restriction
    /// (untargettable enemies excluded).
    /// </summary>
    public bool CanTargetCharacter(BattleAbility ability, CharacterManager target)
    {
        if (ability == null || target == null || ability.Source == null || ability.AbilityRef == null || ability.AbilityRef.EffectList.Count == 0)
        {
            return false;
        }

        bool enemy = !target.SameTeam(ability.Source);
        if (ability.TargetsOnlyEnemy() && !enemy)
        {
            return false;
        }
        if (ability.TargetsOnlyFriendly() && enemy)
        {
            return false;
        }
        return ability.MeetsTargetingRestriction(target, ability.AbilityRef.EffectList[0], enemy);
    }

    /// <summary>
    /// The first usable character of the account, or Guid.Empty when there is none.
    /// </summary>
    public Guid GetDefaultCharacter(bool requireCastable)
    {
        CharacterManager cm = BattleManager.Instance.CharacterManagers.FirstOrDefault(c => CanUseCharacter(c, requireCastable));
        return cm == null ? Guid.Empty : cm.BattleCharacterGuid;
    }

    /// <summary>
    /// Uses the option's ability on its target. When it can no longer be cast, the round ends
    /// instead, so the battle never waits on a move that cannot happen.
    /// </summary>
    protected void ExecuteOption(BattleOption option)
    {
        CharacterManager source = BattleManager.GetCharacterManager(option.SourceId);
        BattleAbility ability = option.SourceId == Guid.Empty ? BattleManager.GetBattleBoost(TeamId, option.AbilityId) : BattleManager.GetBattleAbility(source, option.AbilityId);

        if (ability == null || !ability.CanCast())
        {
            BattleManager.RequestEndRound();
            return;
        }

        BattleManager bm = BattleManager.Instance;
        bm.Caster = source;
        bm.Targeted = BattleManager.GetCharacterManager(option.TargetId);
        ability.Activate();
    }
}
