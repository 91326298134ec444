/*
 * Runs one character's ability in battle. Init adds one effect component per ability effect to the
 * caster. Activate checks AP, the once-per-round flag and stun, then starts a coroutine that
 * resolves targets, runs pre-logic, effect logic, activation and post-logic, and finally queues
 * the ability's cinematic. AffectTarget later applies each effect's result one frame at a time.
 * GetTargets turns an effect's targeting method and restriction into a list of characters, using
 * the shared BattleManager's selection, the caster's override and the battle's character list,
 * while the first effect alone decides how activation is announced and whether AP is spent.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleAbility : MonoBehaviour
{
    /// <summary>
    /// One entry per AbilityEffect of AbilityRef, filled by Init in the same order; entry 0 alone
    /// decides pre-logic, activation and AP spending in _activate.
    /// </summary>
    public List<BattleAbilityEffect> BattleAbilityEffects = new List<BattleAbilityEffect>();

    /// <summary>
    /// A negative value means the ability has no item; ItemGuid returns Guid.Empty for any value
    /// below zero.
    /// </summary>
    public int ItemId = -1;
    public CharacterManager Source;
    public Ability AbilityRef;
    public CinematicAbility CinematicAbilityRef;
    public iBattleAbility iBattleAbilityRef;
    private int _apCost;
    public int APCostMod;
    public bool isBattleBoost;
    /// <summary>
    /// Reads as base plus modifier but writes only the base, so APCostMod survives a reassignment:
    /// with APCostMod 2, setting 3 reads back as 5, and a base of 3 with a modifier of -1 reads as
    /// 2.
    /// </summary>
    public int APCost
    {
        get { return _apCost + APCostMod; }
        set { _apCost = value; }
    }

    private bool _castThisRound = false;
    /// <summary>
    /// The setter refreshes the ability icon with the new flag on every assignment, but only once
    /// iBattleAbilityRef is set; before that only the flag changes.
    /// </summary>
    public bool CastThisRound
    {
        get { return _castThisRound; }
        set 
        {
            _castThisRound = value;
            if (iBattleAbilityRef != null)
            {
				if (_castThisRound) {
					DisplayUtils.SetAbilityIcon (AbilityRef, iBattleAbilityRef._Type, true);
				} else {
					DisplayUtils.SetAbilityIcon (AbilityRef, iBattleAbilityRef._Type, false);
				}
            }
        }
    }

    /// <summary>
    /// Filled lazily from BattleManager.Instance by Activate, _activate, GetTargets and Init;
    /// OnActivate and CanCast use it directly, so they depend on one of those having run first.
    /// </summary>
    public BattleManager bm;

    public List<CharacterManager> totalAbilityTargets = new List<CharacterManager>();

    private int _maxTargets = -1;
    /// <summary>
    /// Computed once from the largest cachedTargets count among the effects and then kept, so later
    /// target changes are not reflected. With no effects the value stays -1 and is recomputed on
    /// each read, and reading before SetTargets caches whatever counts exist at that moment.
    /// </summary>
    public int MaxTargets
    {
        get 
        {
            if (_maxTargets == -1)
            {
                foreach (BattleAbilityEffect be in BattleAbilityEffects)
                {
                    if (be.cachedTargets.Count > _maxTargets)
                    {
                        _maxTargets = be.cachedTargets.Count;
                    }
                }
            }
            return _maxTargets; 
        }
    }

    public List<int> arrayPos = new List<int>();

    public int timesWarped;

    /// <summary>
    /// Reset to true at the start of each activation; while it is false, PerformLogic skips every
    /// effect whose targeting method is outside the five it always runs.
    /// </summary>
    public bool continueExecuting = true;

    /// <summary>
    /// Each failed guard returns silently: the ability is not affordable with the current AP, it
    /// was already cast this round, or the caster is stunned. Otherwise the coroutine does the
    /// work.
    /// </summary>
    public void Activate()
    {
        if (bm == null)
        {
            bm = BattleManager.Instance;
        }

        if (APCost > bm.AP)
        {
            return;
        }

        if (CastThisRound)
        {
            return;
        }

        if (Source.Stunned())
        {
            return;
        }

        StartCoroutine(_activate());
    }

    /// <summary>
    /// Publishes this ability as bm.CurrentAbility before anything else so the BattleManager
    /// callbacks below can see it. The frame waits separate targeting, logic, activation and
    /// post-logic into distinct frames.
    /// </summary>
    IEnumerator _activate()
    {
        if (bm == null)
        {
            bm = BattleManager.Instance;
        }

        bm.CurrentAbility = this;

        continueExecuting = true;

        SetTargets();

        yield return new WaitForEndOfFrame();

        // The number of first-effect targets picks the announcement: exactly one calls the
        // targeted pre-logic with that character, two or more call the general pre-logic, and zero
        // skips pre-logic entirely while the later steps still run.
        if (BattleAbilityEffects[0].cachedTargets.Count > 0)
        {
            if (BattleAbilityEffects[0].cachedTargets.Count == 1)
            {
                bm.TargetedAbilityPreLogic(BattleAbilityEffects[0].cachedTargets[0], Source, this);
            }
            else
            {
                bm.AbilityPreLogic(Source, this);
            }
        }

        PerformLogic();

        yield return new WaitForEndOfFrame();

        // Only the first effect is passed, so AP is spent and the round flag set at most once per
        // activation, and only when that effect found targets.
        OnActivate(BattleAbilityEffects[0]);

        yield return new WaitForEndOfFrame();

        BattleManager.Instance.AbilityPostLogic(Source, this);

        // The cinematic is always enqueued. It is dequeued and started immediately only when no
        // ability is animating, and because the queue is first in, first out, the one started is
        // the oldest waiting, which may be an earlier ability rather than this one.
        if (CinematicAbilityRef != null)
        {
            bm.QueuedAbilities.Enqueue(CinematicAbilityRef);
            if (!bm.AbilityAnimating)
            {
                CinematicAbility ca = bm.QueuedAbilities.Dequeue();
                if (ca != null)
                {
                    ca.Activate();
                }
            }
        }
    }

    /// <summary>
    /// With no cached targets nothing happens: no announcement, no AP deduction, no round flag and
    /// no completion callback. Otherwise it announces one or many targets the same way pre-logic
    /// does, then marks the round flag, which also refreshes the icon, and subtracts the full
    /// APCost including its modifier from the shared AP pool before reporting completion. Init also
    /// calls it once per effect for passive abilities.
    /// </summary>
    public virtual void OnActivate(BattleAbilityEffect be)
    {
        var cachedTargets = be.cachedTargets;
        if (cachedTargets.Count > 0)
        {
            if (cachedTargets.Count == 1)
            {
                BattleManager.Instance.TargetedAbilityActivated(cachedTargets[0], Source, this);
            }
            else
            {
                BattleManager.Instance.AbilityActivated(Source, this);
            }

			CastThisRound = true;
			bm.AP -= APCost;

            BattleManager.Instance.AbilityComplete(Source, this);
        }
    }

    /// <summary>
    /// An empty hook that subclasses override; OnDestroy calls it, so cleanup runs when the
    /// component is destroyed.
    /// </summary>
    public virtual void OnDeactivate()
    { }

    /// <summary>
    /// Each effect fills its own cachedTargets; _activate reads effect 0's list right after this
    /// call.
    /// </summary>
    public void SetTargets()
    {
        foreach (BattleAbilityEffect be in BattleAbilityEffects)
        {
            be.SetTargets();
        }
    }

    /// <summary>
    /// Effects using Self, Targeted, AllEnemies, AllTeammate or AllAllies run regardless of
    /// continueExecuting. Effects with any other method run only while it is still true, so once it
    /// turns false, later random or enemy-picking effects in the list are skipped.
    /// </summary>
    public void PerformLogic()
    {
        foreach (BattleAbilityEffect be in BattleAbilityEffects)
        {
            if (be._TargetMethod == TargetingMethods.Self || be._TargetMethod == TargetingMethods.Targeted || be._TargetMethod == TargetingMethods.AllEnemies ||
                be._TargetMethod == TargetingMethods.AllTeammate || be._TargetMethod == TargetingMethods.AllAllies || continueExecuting)
            {
                be.PerformLogic(Source, this);
            }
        }
    }

    /// <summary>
    /// During mission 1, until the sequence tutorial is over, the tutorial battle text is shown
    /// before the effects are applied.
    /// </summary>
    public virtual void AffectTarget()
    {
        //TUTORIAL BATTLE TEXT DIALOG
        if (Account.CurrentMission == 1 && !TutorialManager.Instance.SequenceTutOver)
        {
            TutorialManager.Instance.BattleHUD_BattleText();
        }

        StartCoroutine(_affectTarget());
    }

    IEnumerator _affectTarget()
    {

        yield return new WaitForEndOfFrame();

        // The wait inside the loop applies each effect on its own frame, so with three effects the
        // last one lands three frames after the first.
        foreach (BattleAbilityEffect bae in BattleAbilityEffects)
        {
            yield return new WaitForEndOfFrame();    

            bae.AffectTarget(Source, this);
        }

        // The short pause lets the effects settle before every status effect display on the HUD is
        // refreshed.
        yield return new WaitForSeconds(.1f);

        APBattleHUD.UpdateAllStatusEffects();

        // Only battle boost cinematics report animation completion from here.
        if (CinematicAbilityRef.CineAbilityType == CinematicAbilityType.BattleBoost)
        {
            bm.AbilityAnimationComplete(Source, this);
        }
    }

    /// <summary>
    /// Does nothing without a Source. Components go on the caster's GameObject, not this one, and
    /// their type is looked up by the name prefix plus the effect type, so each effect type needs a
    /// matching component class. Each call adds another set of components to the list.
    /// </summary>
    public void Init()
    {
        if (Source == null)
        {
            return;
        }

        foreach (AbilityEffect ae in AbilityRef.EffectList)
        {
            var component = (BattleAbilityEffect)Source.gameObject.AddComponent("BattleAbilityEffect_" + ae.EffectType);
            component.Init(Source, this, ae);
            BattleAbilityEffects.Add(component);
        }

        // Passive abilities take effect as soon as they are set up, one OnActivate per effect,
        // rather than waiting for Activate.
        if (AbilityRef.AbilityType == AbilityTypes.Passive)
        {
            foreach (BattleAbilityEffect be in BattleAbilityEffects)
            {
                OnActivate(be);
            }
        }

        // Battle boosts keep whatever APCost was assigned to them; every other ability takes its
        // base cost from the ability data.
        if (!isBattleBoost)
        {
            APCost = AbilityRef.APCost;
        }
        bm = BattleManager.Instance;
    }

    void OnDestroy()
    {
        OnDeactivate();
    }

    /// <summary>
    /// Returns a new list each call. A targeting method without a case here yields an empty list,
    /// and only RandomEnemy uses updateTargets, to write its pick back as the shared selection.
    /// </summary>
    public List<CharacterManager> GetTargets(AbilityEffect effect, bool updateTargets = false)
    {
        List<CharacterManager> targets = new List<CharacterManager>();
        if (bm == null)
        {
            bm = BattleManager.Instance;
        }
        switch (effect.TargetingMethod)
        {
            case TargetingMethods.Self:
                {
                    if (MeetsTargetingRestriction(Source, effect, false) && !targets.Contains(Source))
                    {
                        targets.Add(Source);
                    }
                    break;
                }
            // The current selection is kept if it passes the restriction and is on the caster's
            // team. Otherwise a teammate is picked automatically.
            case TargetingMethods.Targeted:
                {
                    if (bm.Targeted != null
                        && MeetsTargetingRestriction(bm.Targeted, effect, false)
                        && Source != null
                        && bm.Targeted.SameTeam(Source))
                    {
                        if (!targets.Contains(bm.Targeted))
                        {
                            targets.Add(bm.Targeted);
                        }
                    }
                    else
                    {
                        List<CharacterManager> possibleTargets = new List<CharacterManager>();
                        foreach (CharacterManager cm in bm.CharacterManagers)
                        {
                            if (cm.SameTeam(Source)
                                && MeetsTargetingRestriction(cm, effect, false))
                            {
                                    possibleTargets.Add(cm);
                            }
                        }

                        //Order by most damage done.
                        possibleTargets = possibleTargets.OrderBy(o => o.Defense / o.CachedCharacter.Defense).ToList();

                        // The first teammate in that order who does not already carry a status
                        // effect of this effect's type wins, so the same buff is not stacked while
                        // another teammate lacks it.
                        foreach (CharacterManager cm in possibleTargets)
                        {
                            if (!cm.HasStatusEffect(effect.EffectType) &&
                                !targets.Contains(cm))
                            {
                                targets.Add(cm);
                                break;
                            }
                        }

                        // If every candidate already has the status, the lowest ratio teammate is
                        // used anyway, so the result is empty only when no teammate passes the
                        // restriction.
                        if (targets.Count == 0 && possibleTargets.Count > 0 && !targets.Contains(possibleTargets[0]))
                        {
                            targets.Add(possibleTargets[0]);
                        }
                    }
                    break;
                }
            case TargetingMethods.EnemyWithTarget:
                {
                    // The caster's own override comes first, then the shared selection, and each
                    // must be a targetable enemy. A null override fails the restriction check
                    // first, so SameTeam is not called on it.
                    if (MeetsTargetingRestriction(Source._TargetOverride, effect, true) && !Source._TargetOverride.SameTeam(Source))
                    {
                        if (!targets.Contains(Source._TargetOverride))
                        {
                            targets.Add(Source._TargetOverride);
                        }
                    }
                    else if (MeetsTargetingRestriction(bm.Targeted, effect, true) && !bm.Targeted.SameTeam(Source))
                    {
                        if (!targets.Contains(bm.Targeted))
                        {
                            targets.Add(bm.Targeted);
                        }
                    }
                    else
                    {
                        List<CharacterManager> possibleTargets = new List<CharacterManager>();
                        foreach (CharacterManager cm in bm.CharacterManagers)
                        {
                            if (!cm.SameTeam(Source) && MeetsTargetingRestriction(cm, effect, true))
                            {
                                possibleTargets.Add(cm);
                            }
                        }

                        // The fallback takes the enemy with the lowest Defense, because the list
                        // is sorted in ascending order.
                        possibleTargets = possibleTargets.OrderBy(o => o.Defense).ToList();


                        if (possibleTargets.Count > 0 && !targets.Contains(possibleTargets[0]))
                        {
                            targets.Add(possibleTargets[0]);
                        }
                    }
                    break;
                }
            case TargetingMethods.AllAllies:
                {
                    // The All methods scan CharacterManager components on this ability's own
                    // GameObject, not bm.CharacterManagers, and return everything there that
                    // passes the checks.
                    foreach (CharacterManager cm in this.gameObject.GetComponents<CharacterManager>())
                    {
                        if (MeetsTargetingRestriction(cm, effect, false) && !targets.Contains(cm))
                        {
                            targets.Add(cm);
                        }
                    }
                    break;
                }
            case TargetingMethods.AllEnemies:
                {
                    foreach (CharacterManager cm in this.gameObject.GetComponents<CharacterManager>())
                    {
                        if (!Source.SameTeam(cm) && MeetsTargetingRestriction(cm, effect, false))
                        {
                            targets.Add(cm);
                        }
                    }
                    break;
                }
            case TargetingMethods.AllTeammate:
                {
                    foreach (CharacterManager cm in this.gameObject.GetComponents<CharacterManager>())
                    {
                        if (Source.SameTeam(cm) && MeetsTargetingRestriction(cm, effect, false))
                        {
                            if (!targets.Contains(cm))
                            {
                                targets.Add(cm);
                            }
                        }
                    }
                    break;
                }

            case TargetingMethods.EnemyWithLowestLevel:
                {
                    // Same order as EnemyWithTarget, but neither the override nor the selection is
                    // checked for team here; only the fallback scan limits itself to enemies.
                    if (MeetsTargetingRestriction(Source._TargetOverride, effect, true))
                    {
                        if (!targets.Contains(Source._TargetOverride))
                        {
                            targets.Add(Source._TargetOverride);
                        }
                    }
                    else if (MeetsTargetingRestriction(bm.Targeted, effect, true)) 
                    {
                        if (!targets.Contains(bm.Targeted))
                        {
                            targets.Add(bm.Targeted);
                        }
                    }
                    else
                    {
                        List<CharacterManager> possibleTargets = new List<CharacterManager>();
                        foreach (CharacterManager cm in bm.CharacterManagers)
                        {
                            if (!cm.SameTeam(Source) && MeetsTargetingRestriction(cm, effect, true))
                            {
                                possibleTargets.Add(cm);
                            }
                        }

                        possibleTargets = possibleTargets.OrderBy(o => o.Defense).ToList();


                        if (possibleTargets.Count > 0 && !targets.Contains(possibleTargets[0]))
                        {
                            targets.Add(possibleTargets[0]);
                        }
                    }
                    break;
                }
            case TargetingMethods.SingleEnemyWihtHighestlLevel:
                {
                    if (MeetsTargetingRestriction(Source._TargetOverride, effect, true))
                    {
                        if (!targets.Contains(Source._TargetOverride))
                        {
                            targets.Add(Source._TargetOverride);
                        }
                    }
                    else if (MeetsTargetingRestriction(bm.Targeted, effect, true) && bm.Targeted != Source)
                    {
                        if (!targets.Contains(bm.Targeted))
                        {
                            targets.Add(bm.Targeted);
                        }
                    }
                    else
                    {
                        List<CharacterManager> possibleTargets = new List<CharacterManager>();
                        foreach (CharacterManager cm in bm.CharacterManagers)
                        {
                            if (!cm.SameTeam(Source) && MeetsTargetingRestriction(cm, effect, true))
                            {
                                possibleTargets.Add(cm);
                            }
                        }

                        possibleTargets = possibleTargets.OrderBy(o => o.Defense).ToList();


                        if (possibleTargets.Count > 0 && !targets.Contains(possibleTargets[0]))
                        {
                            targets.Add(possibleTargets[0]);
                        }
                    }
                    break;
                }
            // Candidates come from both teams. Rng.Next excludes its upper bound, so three
            // candidates give an index from 0 to 2, and at most one target is returned.
            case TargetingMethods.Random:
                {
                    List<CharacterManager> possibleTargets = new List<CharacterManager>();
                    foreach (CharacterManager cm in bm.CharacterManagers)
                    {
                        if (MeetsTargetingRestriction(cm, effect, false))
                        {
                            possibleTargets.Add(cm);
                        }
                    }

                    if (possibleTargets.Count > 0)
                    {
                        int r = BattleManager.Instance.Rng.Next(0, possibleTargets.Count);

                        if (!targets.Contains(possibleTargets[r]))
                        {
                            targets.Add(possibleTargets[r]);
                        }
                    }
                    break;
                }
            case TargetingMethods.RandomAny:
                {
                    List<CharacterManager> possibleTargets = new List<CharacterManager>();
                    foreach (CharacterManager cm in bm.CharacterManagers)
                    {
                        if (MeetsTargetingRestriction(cm, effect, false))
                        {
                            possibleTargets.Add(cm);
                        }
                    }

                    if (possibleTargets.Count > 0)
                    {
                        int r = BattleManager.Instance.Rng.Next(0, possibleTargets.Count);

                        if (!targets.Contains(possibleTargets[r]))
                        {
                            targets.Add(possibleTargets[r]);
                        }
                    }
                    break;
                }
            case TargetingMethods.RandomTeammate:
                {
                    List<CharacterManager> possibleTargets = new List<CharacterManager>();
                    foreach (CharacterManager cm in bm.CharacterManagers)
                    {
                        if (cm.SameTeam(Source) && MeetsTargetingRestriction(cm, effect, false))
                        {
                            possibleTargets.Add(cm);
                        }
                    }

                    if (possibleTargets.Count > 0)
                    {
                        int r = BattleManager.Instance.Rng.Next(0, possibleTargets.Count);

                        if (!targets.Contains(possibleTargets[r]))
                        {
                            targets.Add(possibleTargets[r]);
                        }
                    }
                    break;
                }
            case TargetingMethods.RandomEnemy:
                {
                    List<CharacterManager> possibleTargets = new List<CharacterManager>();
                    foreach (CharacterManager cm in bm.CharacterManagers)
                    {
                        if (!cm.SameTeam(Source) && MeetsTargetingRestriction(cm, effect, false))
                        {
                            possibleTargets.Add(cm);
                        }
                    }

                    if (possibleTargets.Count > 0)
                    {
                        int r = BattleManager.Instance.Rng.Next(0, possibleTargets.Count);

                        if (!targets.Contains(possibleTargets[r]))
                        {
                            targets.Add(possibleTargets[r]);

                            // Writing the pick back as bm.Targeted lets later lookups that read
                            // the selection, such as Targeted or EnemyWithTarget effects, land on
                            // the same enemy.
                            if (updateTargets)
                            {
                                bm.Targeted = possibleTargets[r];
                            }
                        }
                    }
                    break;
                }
        }
        return targets;
    }

    /// <summary>
    /// Rejections are checked in order: no character, no world object, a battle boost character,
    /// and, only when asked, an untargettable one. After that the restriction decides. Alive needs
    /// Defense above zero, so a character at 0 fails, while DeadOrAlive and None always pass and
    /// any other restriction fails.
    /// </summary>
    public bool MeetsTargetingRestriction(CharacterManager c, AbilityEffect e, bool checkUntargettable)
    {
        if (c == null)
        {
            return false;
        }

        if (c.WorldObject == null)
        {
            return false;
        }

        if (c.isBattleBoostCharacter)
        {
            return false;
        }

        if (checkUntargettable && c.Untargettable)
        {
            return false;
        }

        if (e.TargetingRestriction == TargetingRestrictions.Alive &&
            c.Defense > 0)
        {
            return true;
        }

        if (e.TargetingRestriction == TargetingRestrictions.DeadOrAlive)
        {
            return true;
        }

        if (e.TargetingRestriction == TargetingRestrictions.None)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first component on this GameObject that shares the caster's CachedTeam and
    /// passes the restriction without the untargettable check, or null if none does.
    /// </summary>
    public virtual CharacterManager GetSingleTeammateTarget(AbilityEffect e)
    {
        foreach (CharacterManager c in this.gameObject.GetComponents<CharacterManager>())
        {
            if (c.CachedTeam == Source.CachedTeam && MeetsTargetingRestriction(c, e, false))
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Repeats the Activate guards in a fixed order, plus target checks based on the first effect
    /// only. For EnemyWithTarget, at least one living, targetable enemy must exist, counted by
    /// isDead rather than Defense. After that the first effect must resolve to at least one target,
    /// and the ability must not have been cast this round, must be affordable and must not be
    /// passive.
    /// </summary>
    public bool CanCast()
    {
        if (Source == null)
        {
            return false;
        }
        if (AbilityRef == null)
        {
            return false;
        }
        if (Source.Stunned())
        {
            return false;
        }
        if (AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.EnemyWithTarget)
        {
            int numEnemies = 0;
            foreach (CharacterManager cm in bm.CharacterManagers)
            {
                if (!Source.SameTeam(cm) && !cm.isDead && !cm.Untargettable)
                {
                    numEnemies++;
                }
            }

            if (numEnemies < 1)
            {
                return false;
            }
        }

        // Called with updateTargets false, so checking castability never changes the shared
        // selection.
        if (GetTargets(AbilityRef.EffectList[0]).Count == 0)
        {
            return false;
        }

        if (!CastThisRound && APCost <= bm.AP && AbilityRef.AbilityType != AbilityTypes.Passive)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Takes the largest declared NumTargets across the ability data, so effects wanting 1 and 3
    /// targets give 3, and no effects give 0. Unlike MaxTargets, it does not depend on resolved
    /// targets.
    /// </summary>
    public int GetMaxTargets()
    {
        int max = 0;
        foreach (AbilityEffect effect in AbilityRef.EffectList)
        {
            if (effect.NumTargets() > max)
            {
                max = effect.NumTargets();
            }
        }

        return max;
    }

    /// <summary>
    /// Only the first effect's method is considered, and random methods count as neither friendly
    /// nor enemy-only.
    /// </summary>
    public bool TargetsOnlyFriendly()
    {
        return AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.Self ||
            AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.Targeted ||
            AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.AllTeammate;
    }

    public bool TargetsOnlyEnemy()
    {
        return AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.EnemyWithTarget ||
            AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.AllEnemies;
    }

    /// <summary>
    /// True when at least one effect of the ability has the given type.
    /// </summary>
    public static bool AbilityHasEffectType(BattleAbility ability, EffectTypes effectType)
    {
        var whereResult = ability.AbilityRef.EffectList.Where(item => item.EffectType == effectType);
        var firstResult = whereResult.FirstOrDefault();
        return (firstResult != null);
    }

    /// <summary>
    /// A null ability returns false instead of throwing.
    /// </summary>
    public static bool TargetsSingleEnemy(BattleAbility ability)
    {
        if (ability != null)
        {
            return ability.AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.EnemyWithTarget;
        }
        return false;
    }

    #region Model-based version
    // Names of the same state in code written against the model-based version of this class.
    public CharacterManager SourceCharacter { get { return Source; } set { Source = value; } }
    /// <summary>
    /// These properties expose the same fields under other names; setting SourceCharacter replaces
    /// Source directly.
    /// </summary>
    public Ability AbilityData { get { return AbilityRef; } }
    public bool IsBattleBoost { get { return isBattleBoost; } }
    public int BaseAPCost { get { return _apCost; } }

    /// Uses of the ability this round that other effects count.
    public int MaximumActivationsThisRound;
    /// <summary>
    /// Reads the same field as MaximumActivationsThisRound.
    /// </summary>
    public int ActivationsThisRound { get { return MaximumActivationsThisRound; } }

    public AbilityTypes Type
    {
        // Falls back to the enum's default value when there is no ability data.
        get { return AbilityRef == null ? default(AbilityTypes) : AbilityRef.AbilityType; }
    }

    /// <summary>
    /// The caster's account.
    /// </summary>
    public int TeamId
    {
        // Returns 0 when there is no caster or the caster has no account.
        get { return Source == null || Source.CachedAccount == null ? 0 : Source.CachedAccount.ID; }
    }

    public BattleAccountModel CachedAccount
    {
        get { return Source == null ? null : Source.CachedAccount; }
    }

    /// <summary>
    /// The caster's model; a battle boost has no casting character.
    /// </summary>
    public BattleCharacterModel CachedCharacter
    {
        // Also null when Source is null.
        get { return Source == null || isBattleBoost ? null : Source.CachedCharacter; }
    }

    /// <summary>
    /// The caster's current offense.
    /// </summary>
    public float Potency
    {
        // Returns 0 when there is no caster, and otherwise reads Offense at the moment of the
        // call.
        get { return Source == null ? 0f : Source.Offense; }
    }

    /// <summary>
    /// The item the ability comes from as a Guid (its ItemId in the first field), or Guid.Empty.
    /// </summary>
    public System.Guid ItemGuid
    {
        get { return ItemId < 0 ? System.Guid.Empty : new System.Guid(ItemId, 0, 0, new byte[8]); }
    }

    /// <summary>
    /// The first effect reaches one character, which is not necessarily the caster.
    /// </summary>
    public bool IsSingleTarget
    {
        // False when there is no ability data or it has no effects. A Self effect never counts,
        // even when it reaches exactly one character.
        get { return AbilityRef != null && AbilityRef.EffectList.Count > 0 && AbilityRef.EffectList[0].NumTargets() == 1 && AbilityRef.EffectList[0].TargetingMethod != TargetingMethods.Self; }
    }

    /// <summary>
    /// The effect's targets as they would be with primaryTarget selected; the selection itself is
    /// left as it was.
    /// </summary>
    public List<CharacterManager> GetTargets(BattleAbilityEffect effect, CharacterManager primaryTarget, bool updateTargets)
    {
        // Works by temporarily swapping the shared selection. A null primaryTarget computes
        // against the current selection unchanged, and the previous selection is restored before
        // returning, so RandomEnemy's write-back is never applied through this path.
        if (bm == null)
        {
            bm = BattleManager.Instance;
        }
        CharacterManager selected = bm.Targeted;
        if (primaryTarget != null)
        {
            bm.Targeted = primaryTarget;
        }
        List<CharacterManager> targets = GetTargets(effect.AbilityEffectRef, false);
        bm.Targeted = selected;
        return targets;
    }
    #endregion
}
