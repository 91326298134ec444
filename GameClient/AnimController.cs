/*
 * Drives one character's Animator from battle events. Init hashes each CinematicAbility's
 * animation name into a Base Layer state key, subscribes to BattleManager defeat events and to the
 * source character's status-effect events, and enables Update. Each frame, Update compares layer
 * 0's current and next state hashes against those keys and the fixed state hashes. It reports
 * ability completion to BattleManager and clears bool parameters once their state is reached.
 * OnDestroy removes the subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Data;
using System;
using TorlaNex.MightAndMayhem.Client.Models;


public class AnimController : MonoBehaviour
{
    /// <summary>
    /// Each key is Animator.StringToHash("Base Layer." + name), so it compares directly with
    /// AnimatorStateInfo.nameHash. The value is used both as the state name and as the bool
    /// parameter name. For example, an ability named "Ability01" gets the same key as
    /// Ability01State.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, string> Abilities = new Dictionary<int, string>();
    
    /// <summary>
    /// These hashes assume the states sit on Base Layer, because they are only compared with state
    /// info from layer 0.
    /// </summary>
    [HideInInspector]
    public int Ability01State = Animator.StringToHash("Base Layer.Ability01");
    [HideInInspector]
    public int Ability02State = Animator.StringToHash("Base Layer.Ability02");
    [HideInInspector]
    public int Ability03State = Animator.StringToHash("Base Layer.Ability03");
    [HideInInspector]
    public int Ability04State = Animator.StringToHash("Base Layer.Ability04");
    [HideInInspector]
    public int Ability05State = Animator.StringToHash("Base Layer.Ability05");
    [HideInInspector]
    public int IdleState = Animator.StringToHash("Base Layer.Idle");
    [HideInInspector]
    public int VictoryState = Animator.StringToHash("Base Layer.Victory");
    [HideInInspector]
    public int HitWeakState = Animator.StringToHash("Base Layer.HitWeak");
    [HideInInspector]
    public int HitState = Animator.StringToHash("Base Layer.Hit");
    [HideInInspector]
    public int DeathState = Animator.StringToHash("Base Layer.Death");
    [HideInInspector]
    public int StunState = Animator.StringToHash("Base Layer.Stun");
    [HideInInspector]
    public int MoveForwardState = Animator.StringToHash("Base Layer.MoveForward");
    [HideInInspector]
    public int MoveForward0State = Animator.StringToHash("Base Layer.MoveForward0");
    [HideInInspector]
    public int MoveBackState = Animator.StringToHash("Base Layer.MoveBack");
    [HideInInspector]
    public int MoveBack0State = Animator.StringToHash("Base Layer.MoveBack0");

    private Animator Anim;
    private AnimatorStateInfo CurrentBaseState;

    private CinematicAbility CineAbilityRef;
    private bool AnimFired;
    private bool AbilityCompleted = false;
    /// <summary>
    /// This is compared against TotalSeconds, so the timeout is 10000 seconds, roughly 2.8 hours.
    /// </summary>
    private float abilityTimeout = 10000f;
    /// <summary>
    /// Restarted whenever Update first sees an ability bool set while AnimFired is false.
    /// </summary>
    private DateTime timer = ServerTime.Now;
    private BattleManager bm;
    private bool inited;

    public AnimController() { }

	/// <summary>
	/// Update does nothing until this has run, since it sets inited last. Duplicate animation names
	/// are skipped by the ContainsKey check.
	/// </summary>
	public void Init() {
        bm = BattleManager.Instance;
        Anim = GetComponent<Animator>();
        CinematicAbility[] abilities = GetComponents<CinematicAbility>();
        for (int i = 0; i < abilities.Length; i++)
        {
            if (!Abilities.ContainsKey(Animator.StringToHash("Base Layer." + abilities[i].AnimationName.ToString())))
                Abilities.Add(Animator.StringToHash("Base Layer." + abilities[i].AnimationName.ToString()), abilities[i].AnimationName.ToString());
        }
        CurrentBaseState = Anim.GetCurrentAnimatorStateInfo(0);
        // Only the first CinematicAbility component is kept. Its Source is the character whose
        // events and state drive every check below.
        CineAbilityRef = GetComponent<CinematicAbility>();
        
        bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
        if (CineAbilityRef.Source == null)
            Debug.Log("Source not set on Cinematic Ability");
        CineAbilityRef.Source.OnStatusEffectApplied += OnStatusEffectApplied;
        CineAbilityRef.Source.OnStatusEffectRemoved += OnStatusEffectRemoved;

        inited = true;
    }

    void OnDestroy()
    {
        if (bm != null)
        {
            bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
        }
        if (CineAbilityRef != null && CineAbilityRef.Source != null)
        {
            CineAbilityRef.Source.OnStatusEffectApplied -= OnStatusEffectApplied;
            CineAbilityRef.Source.OnStatusEffectRemoved -= OnStatusEffectRemoved;
        }
        inited = false;
    }

    /// <summary>
    /// Returns true as soon as any ability bool is set, and false when Abilities is empty.
    /// </summary>
    bool AbilityActivated()
    {
        foreach (KeyValuePair<int, string> pair in Abilities)
        {
            if (Anim.GetBool(pair.Value))
                return true;
        }
        return false;
    }

    void Update()
    {
        if (inited)
        {
            CurrentBaseState = Anim.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo nextState = Anim.GetNextAnimatorStateInfo(0);

            // AnimFired and AbilityCompleted are shared by all abilities, so only one ability
            // firing is tracked at a time.
            foreach (KeyValuePair<int, string> pair in Abilities)
            {
                if (Anim.GetBool(pair.Value) && !AnimFired)
                {
                    AnimFired = true;
                    AbilityCompleted = false;
                    timer = ServerTime.Now;
                }
                if (AnimFired)
                {
                    // && binds tighter than ||, so completion needs either this ability's state at
                    // 90% or more of its playback, or the timeout to have passed. For example,
                    // Ability02 at normalizedTime 0.95 completes.
                    if (CurrentBaseState.nameHash == pair.Key && CurrentBaseState.normalizedTime >= 0.9f || (ServerTime.Now - timer).TotalSeconds > abilityTimeout)
                    {
                        // AbilityCompleted keeps BattleManager from being notified twice for the
                        // same firing.
                        if (!AbilityCompleted)
                        {
                            AbilityCompleted = true;
                            AnimFired = false;
                            BattleManager.Instance.AbilityAnimationComplete(CineAbilityRef.Source, CineAbilityRef.Source.AbilityPlaying);
                        }
                    }
                }
                    

                // The bool is cleared once its state is entered, so the parameter behaves like a
                // one-shot trigger.
                if (CurrentBaseState.nameHash == pair.Key)
                    Anim.SetBool(pair.Value, false);
            }

            // A stunned source moves from HitWeak to Stun after 80% of the hit animation, or from
            // Hit to Stun after 70%.
            if (CurrentBaseState.nameHash == HitWeakState && CurrentBaseState.normalizedTime >= 0.8f && CineAbilityRef.Source.Stunned())
            {
                Anim.SetBool("HitWeak", false);
                Anim.SetBool("Stun", true);
            }

            if (CurrentBaseState.nameHash == HitState && CurrentBaseState.normalizedTime >= 0.7f && CineAbilityRef.Source.Stunned())
            {
                Anim.SetBool("Hit", false);
                Anim.SetBool("Stun", true);
            }
            

            // When a transition toward a state starts, its bool is cleared. Entering Death also
            // clears the hit, stun and Death bools that Death() set.
            if (Anim.IsInTransition(0))
            {
                if (nextState.nameHash == HitWeakState)
                    Anim.SetBool("HitWeak", false);

                if (nextState.nameHash == HitState)
                    Anim.SetBool("Hit", false);

                if (nextState.nameHash == DeathState)
                {
                    Anim.SetBool("HitWeak", false);
                    Anim.SetBool("Hit", false);
                    Anim.SetBool("Stun", false);
                    Anim.SetBool("Death", false);
                }
                if (nextState.nameHash == VictoryState)
                    Anim.SetBool("Victory", false);

                if (nextState.nameHash == IdleState)
                    Anim.SetBool("Idle", false);

                if (nextState.nameHash == StunState)
                    Anim.SetBool("Stun", false);
            }
        }
    }

    /// <summary>
    /// This only sets the bool. Update or the transition handling clears it later.
    /// </summary>
    public void PlayAnim(string animToPlay)
    {
        Anim.SetBool(animToPlay, true);
    }

    /// <summary>
    /// Pulses the bool for 0.1 seconds. Like _toggleDelay, it must be run through StartCoroutine.
    /// </summary>
    private IEnumerator _playAnim(string animToPlay)
    {
        Anim.SetBool(animToPlay, true);
        yield return new WaitForSeconds(.1f);
        Anim.SetBool(animToPlay, false);
    }

    public IEnumerator _toggleDelay(string anim, bool onOff, float delay)
    {
        yield return new WaitForSeconds(delay);
        Anim.SetBool(anim, onOff);
    }

    /// <summary>
    /// Only the defeat of this controller's own source is handled. If an ability is still playing
    /// and not yet reported, every ability bool is cleared and completion is reported now, before
    /// Death runs.
    /// </summary>
    private void OnClientCharacterDefeated(CharacterManager src)
    {
        if (src == CineAbilityRef.Source)
        {
            if (src.AbilityPlaying && AbilityCompleted == false)
            {
                Debug.Log("Playing Ability true: " + src.CachedCharacter.GetName() + " " + src.AbilityPlaying.AbilityRef.Name);
                AbilityCompleted = true;
                foreach (KeyValuePair<int, string> pair in Abilities)
                {
                    Anim.SetBool(pair.Value, false);//make sure that all the ability animations are off
                }
                BattleManager.Instance.AbilityAnimationComplete(src, src.AbilityPlaying);
            }

            Death();
        }
    }

    /// <summary>
    /// Before Init, CineAbilityRef is null and nothing happens. On a later re-enable, a visually
    /// dead source shows Death, while a living one shows Victory once the battle is no longer in
    /// progress.
    /// </summary>
    void OnEnable()
    {
        if (CineAbilityRef != null && CineAbilityRef.Source != null)
        {
            if (CineAbilityRef.Source.isVisuallyDead)
                Death();

            if (!bm.InProgress && !CineAbilityRef.Source.isVisuallyDead)
                Victory();
        }
    }

    void OnStatusEffectApplied(CharacterManager targ, StatusEffect se){
    }

    /// <summary>
    /// Removing Root, Stun or Hylian_Shield from a living source sends it back to Idle.
    /// </summary>
    void OnStatusEffectRemoved(CharacterManager targ, StatusEffect se)
    {
        if (targ == CineAbilityRef.Source)
        {
            if (se.Type == EffectTypes.Root || se.Type == EffectTypes.Stun || se.Type == EffectTypes.Hylian_Shield)
            {
                if (!targ.isDead)
                {
                    PlayAnim("Idle");
                }
            }
        }
    }

    /// <summary>
    /// Hit and stun bools are cleared first, so only Death remains set for the animator to act on.
    /// </summary>
    public void Death()
    {
        Anim.SetBool("Hit", false);
        Anim.SetBool("HitWeak", false);
        Anim.SetBool("Stun", false);
        Anim.SetBool("Death", true);
    }

    public void Victory()
    {
        Anim.SetBool("Hit", false);
        Anim.SetBool("HitWeak", false);
        Anim.SetBool("Stun", false);
        Anim.SetBool("Victory", true);
    }
}
