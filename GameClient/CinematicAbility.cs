/*
 * Plays one character ability in battle on the client. It spawns pooled particle effects on the
 * caster and on its targets, flies projectiles, sets hit animations on targets, and passes the
 * moment of damage on to the shared BattleAbility. Init must run first: it subscribes to
 * BattleManager events, links the BattleAbility back to this component, works out the slot and
 * finds or adds the matching BaseAbility. Activate then either has the BaseAbility play the attack
 * animation, whose events call back into the Play*, AffectTarget and PlayHitAnim methods, or, for
 * battle boosts, runs timed coroutines directly. When the animation-complete event arrives, damage
 * is forced if none was applied and the character returns. The arrive-back event then starts the
 * next queued ability.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// One character can carry several of these components, one per ability plus any battle boosts. The
/// order in which GetComponents returns them decides each one's AbilitySlot.
/// </summary>
public class CinematicAbility : MonoBehaviour 
{
    //Each character will need a single element of these lists
    //each element corresponds with the targets of the equivalent ability
    //For example, basic attack (ability 0) will be the first element in the list
    //black hole (ability 1) will be the second element in the list, etc.
    public CinematicAbilityType CineAbilityType;
    
    [HideInInspector]
    public float moveToTime = 0.5f;
    [HideInInspector]
    public float moveToDelay;

    /// <summary>
    /// Passed to iTween in OnAbilityAnimationComplete as the delay and duration, in seconds, of the
    /// move back to BaseAbilityRef.OriginPos.
    /// </summary>
    [HideInInspector]
    public float moveBackTime = 0.5f;
    [HideInInspector]
    public float moveBackDelay;

    /// <summary>
    /// For battle boosts without projectiles this is the wait between playing the effects and
    /// applying damage. PlayBattleBoost also uses it as the delay before each target's hit
    /// animation.
    /// </summary>
    [HideInInspector]
    public float BattleBoostDelay;

    /// <summary>
    /// Its enum name builds the animator state path "Base Layer.&lt;name&gt;", whose hash is
    /// compared with the playing state before effects or damage run. Its integer value (5 or less)
    /// also decides whether Init assigns a slot.
    /// </summary>
    [HideInInspector]
    public AnimationNames AnimationName;

    /// <summary>
    /// One-based; Init sets it only when AnimationName's value is 5 or less, otherwise the
    /// serialized value stays. PlayTargetEffectProjectile ignores calls whose slot differs, and
    /// Init matches BaseAbility components by it.
    /// </summary>
    [HideInInspector]
    public int AbilitySlot; //BattleManager uses this to deactivate the ability when a BattleAbility gets activated
                            //the ability slot is taken from the position of this component on the character
    public List<CinematicEffect> SourceEffect = new List<CinematicEffect>();
    /// <summary>
    /// Indexed by the effect number passed to the Play* methods. Each entry's SpawnBone is
    /// overwritten at play time with the matching bone found on the current target, so it holds the
    /// last target's bone afterwards.
    /// </summary>
    public List<CinematicEffect> TargetEffect = new List<CinematicEffect>();
    /// <summary>
    /// Used only by battle boosts. The Time of the first entry is both the projectile travel time
    /// and the wait before damage is applied.
    /// </summary>
    public List<CinematicProjectileEffect> ProjectileEffect = new List<CinematicProjectileEffect>();

    //In-Memory Data
    [HideInInspector]
    public CharacterManager Source;
    [HideInInspector]
    public BattleAbility AbilityRef;
    [HideInInspector]
    public Animator Anim;
    [HideInInspector]
    public BaseAbility BaseAbilityRef;

    /// <summary>
    /// Cached in Init. Deactivate checks it for null, so a component destroyed before Init never
    /// touches BattleManager.
    /// </summary>
    private BattleManager bm;

    [HideInInspector]
    public List<GameObject> Targets = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> CachedTargets = new List<GameObject>();
    public GameObject ObjectToScale;
    [HideInInspector]
    public Vector3 ScaleBy;

    /// <summary>
    /// Fetched and initialised only once, in Init, and only when the BattleAbility is a battle
    /// boost; otherwise it stays null and no boost audio plays.
    /// </summary>
    [HideInInspector]
    private BQAudioEvent battleBoostAudio;

    /// <summary>
    /// Set once damage has been applied for the current use and reset by Activate, so repeated
    /// animation events apply damage only once per use.
    /// </summary>
    [HideInInspector]
    private bool affectTargetCalled;
    /// <summary>
    /// True only during the forced AffectTarget call in OnAbilityAnimationComplete, where it lets
    /// damage go through even though the attack state is no longer playing.
    /// </summary>
    private bool affectTargetFallback;
    /// <summary>
    /// Must run before Activate or any event handler, because they rely on bm, Source, AbilityRef,
    /// Anim and BaseAbilityRef. AbilityRef.CinematicAbilityRef is pointed back here so the
    /// BattleAbility can reach this component.
    /// </summary>
    public void Init(CharacterManager _Source, BattleAbility _AbilityRef)
    {
        //get the BattleManager singleton
        bm = BattleManager.Instance;

        //wire up event handlers for the BattleManager
        bm.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
        bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
        bm.OnCharacterArriveBack += OnCharacterArriveBack;
        bm.OnAbilityComplete += OnAbilityComplete;

        //set the CharacterManager that is using this ability
        Source = _Source;

        //set the BattleAbilty reference
        //contains effectlist and cachedtargets which tells the ability what to do and who to target.
        AbilityRef = _AbilityRef;

        //set the Ref on the BattleAbility object so that it can play the animations
        AbilityRef.CinematicAbilityRef = this;

        //the animator is attached at the root object
        Anim = GetComponent<Animator>();

        //set the ability slot by what order the CinematicAbility appears in the inspector windows
        //account for battleboosts which shouldn't have a slot, but they're attached
        //to the character because there could be multiple battleboosts per character.
        if ((int)AnimationName <= 5)
        {
            // Counting starts at 1, so the first CinematicAbility on the character's world object
            // gets slot 1. For example, the third one found gets slot 3.
            int count = 1;
            //see which CinematicAbility component on the character this is
            CinematicAbility[] cinematicAbilities = Source.WorldObject.GetComponents<CinematicAbility>();
            foreach (CinematicAbility cA in cinematicAbilities)
            {
                // Compares component references, so the position of this exact component in the
                // array becomes its slot.
                if (cA == this)
                {
                    AbilitySlot = count;
                    break;
                }
                count++;
            }
        }

        // Battle boosts get no BaseAbility, so BaseAbilityRef stays null for them; Activate and
        // OnAbilityAnimationComplete branch on the type before using it.
        if (CineAbilityType != CinematicAbilityType.BattleBoost)
        {
            // The loop does not break, so if several BaseAbility components share the slot, the
            // last one returned is kept.
            BaseAbility[] baseAbilities = gameObject.GetComponents<BaseAbility>();

            foreach (BaseAbility bA in baseAbilities)
            {
                if (bA.AbilitySlot == AbilitySlot) //found the base ability for this slot
                {
                    BaseAbilityRef = bA;
                }
            }

            if (BaseAbilityRef == null) //no base ability for this slot yet
            {
                // Builds the component type name from the enum name plus "Ability", so each
                // CinematicAbilityType value needs a BaseAbility subclass with that name.
                // Init(this) gives the new component its back-reference.
                BaseAbilityRef = (BaseAbility)gameObject.AddComponent(CineAbilityType.ToString() + "Ability"); //add the matching base ability component by name
                BaseAbilityRef.Init(this);
            }
        }

        // The null check means a repeated Init reuses the audio component instead of initialising
        // it again.
        if (AbilityRef.isBattleBoost && battleBoostAudio == null)
        {
            battleBoostAudio = GetComponent<BQAudioEvent>();
            battleBoostAudio.Init();
        }
    }

    /// <summary>
    /// Clearing affectTargetCalled lets this use apply damage again. Source.AbilityPlaying stays
    /// set until OnCharacterArriveBack matches this ability.
    /// </summary>
    public void Activate()
    {
        affectTargetCalled = false;
        Source.AbilityPlaying = AbilityRef;
        if (CineAbilityType != CinematicAbilityType.BattleBoost)
        {
            BaseAbilityRef.Activate(this);//base ability activate calls animation.play which calls animation events which run the effect
            // Held true until OnCharacterArriveBack finds the queue empty. This branch sets it
            // only for animated abilities.
            bm.AbilityAnimating = true;
        }
        else //battle boost
        {
            // With projectiles, every projectile is launched at once, and damage waits for the
            // first projectile's travel time so it lands as they arrive.
            if (ProjectileEffect.Count > 0)
            {
                StartCoroutine(_delayAffectTarget(ProjectileEffect[0].Time));
                for (int i = 0; i < ProjectileEffect.Count; i++)
                {
                    BattleBoostShoot(i);
                }
            }
            else
            {
                // Without projectiles, the effects play at once and damage follows after
                // BattleBoostDelay.
                StartCoroutine(_delayAffectTargetNonProjectile(BattleBoostDelay));
            }
            //audio management
            if (battleBoostAudio != null)
            {
                battleBoostAudio.PlayAudio(12);
            }
        }
        // Called in both branches, after the local start, so BattleManager learns of the
        // activation only once the effects or animation are under way.
        bm.CinematicAbilityActivate(Source, AbilityRef);

    }
    /// <summary>
    /// Waits for the projectile time, then plays every effect index up to the longer of the two
    /// effect lists. PlayBattleBoost skips indexes past the shorter one; with 2 source and 3 target
    /// effects, index 2 plays only a target effect.
    /// </summary>
    private IEnumerator _delayAffectTarget(float delay)
    {
        yield return new WaitForSeconds(delay);
        int i = 0;
        int rangeMax = TargetEffect.Count > SourceEffect.Count ? TargetEffect.Count : SourceEffect.Count;
        for (i = 0; i < rangeMax; i++)
        {
            PlayBattleBoost(i);
        }

        i = 0;
        //By the time we get here, we have played the battleboost effect
        AffectTarget();
    }
    /// <summary>
    /// Runs the same effect loop as the projectile version but before the wait, so the visuals
    /// start at once and only the damage is delayed.
    /// </summary>
    private IEnumerator _delayAffectTargetNonProjectile(float delay)
    {
        //ex. Clean sweep
        int i = 0;
        int rangeMax = TargetEffect.Count > SourceEffect.Count ? TargetEffect.Count : SourceEffect.Count;
        for (i = 0; i < rangeMax; i++)
        {
            PlayBattleBoost(i);
        }

        i = 0;

        //By the time we get here, we have played the battleboost effect
        yield return new WaitForSeconds(delay);

        AffectTarget();
    }

    /// <summary>
    /// Detaches the handlers named below from the BattleManager and deactivates the BaseAbility.
    /// When Init never ran, bm is null and no handler is touched.
    /// </summary>
    public void Deactivate()
    {
        if (bm != null)
        {
            bm.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
            bm.OnAbilityActivated -= OnAbilityActivated;
            bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
            bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
        }
        if (BaseAbilityRef != null)
        BaseAbilityRef.Deactivate(); //deactivate the authoritative script
    }

    /// <summary>
    /// Returns the cached list when it has entries. Otherwise it rebuilds the list from every
    /// effect's cachedTargets, with duplicates removed by world object. The targeting method and
    /// restrictions are read from the first effect only. Example: with AllCharacters, allies A and
    /// B and enemies C and D, where C is visually dead, the same-team rule drops A and B (and the
    /// source) and C is dropped as dead, leaving [D].
    /// </summary>
    public List<GameObject> GetTargets()
    {
        if (CachedTargets.Count == 0)
        {
            // BattleAbilityEffects must hold at least one entry. An empty first target list is
            // only logged, and the build carries on with the remaining effects.
            if (AbilityRef.BattleAbilityEffects[0].cachedTargets.Count == 0)
            {
                DisplayUtils.LogError("CinematicAbility.GetTargets::BattleAbilityEffect CachedTargets not set");
            }
            bool skipSelf = false;
            bool includeDefeated = false;
            if (AbilityRef.BattleAbilityEffects[0]._TargetMethod == TargetingMethods.AllCharacters
                || AbilityRef.BattleAbilityEffects[0]._TargetMethod == TargetingMethods.AllCharactersOnOppositeTeam)
            {
                skipSelf = true;
            }
            if (AbilityRef.BattleAbilityEffects[0]._TargetRestrictions == TargetingRestrictions.OnlyDefeatedCharacters)
            {
                includeDefeated = true;
            }
            foreach(var effect in AbilityRef.BattleAbilityEffects)
            {
                foreach (CharacterManager tc in effect.cachedTargets)
                {
                    // skipSelf drops every character on the source's team, the source included,
                    // not only the source itself.
                    if (skipSelf && tc.SameTeam(Source))
                    {
                        // skip
                    }
                    else if (!CachedTargets.Contains(tc.WorldObject))
                    {
                        // With OnlyDefeatedCharacters only visually dead characters are kept;
                        // otherwise only visually alive ones. A list that ends up empty is rebuilt
                        // on every call.
                        if (includeDefeated)
                        {
                            // only include defeated
                            if (tc.isVisuallyDead)
                            {
                                CachedTargets.Add(tc.WorldObject);
                            }
                        }
                        else
                        {
                            // only include alive
                            if (!tc.isVisuallyDead)
                            {
                                CachedTargets.Add(tc.WorldObject);
                            }
                        }
                    }
                }
            }
        }

        return CachedTargets;

    }

    /// <summary>
    /// The index picks a SourceEffect entry; indexes past the end are ignored.
    /// </summary>
    public void PlaySourceEffect(int i)
    {

        if (i > SourceEffect.Count - 1)
        {
            return;
        }



        float random = UnityEngine.Random.Range(0f, 1f);


        // The roll lies in the inclusive range 0..1 and uses <=, so Chance 1 always plays and
        // Chance 0 plays only when the roll is exactly 0.
        if (random <= SourceEffect[i].Chance)
        {

            AnimatorStateInfo stateInfo = Anim.GetCurrentAnimatorStateInfo(0);  // layer is currently 0   
            // nameHash is the hash of the full state path, so the string must include the layer
            // name to match. Events fired while another state plays spawn nothing.
            int animationStateID = Animator.StringToHash("Base Layer." + AnimationName.ToString());   // animation you want to check against


            if (stateInfo.nameHash == animationStateID)
            {
                if (SourceEffect[i].EffectToPlay != null)
                {
                    if (SourceEffect[i].SpawnBone != null)
                    {
                        // When parented, the effect follows the bone, and the prefab's own
                        // position and rotation are applied as local values relative to it.
                        if (SourceEffect[i].Parented)
                        {
                            // Takes an object from the CFX pool; a null result ends the call
                            // without spawning.
                            GameObject go = CFX_SpawnSystem.Instance.GetNextObject(SourceEffect[i].EffectToPlay, false);
                            if (go == null)
                            {
                                return;
                            }
                            Transform t = go.transform;
                            t.parent = SourceEffect[i].SpawnBone.transform;
                            t.localPosition = SourceEffect[i].EffectToPlay.transform.position + SourceEffect[i].Offset;
                            t.localRotation = SourceEffect[i].EffectToPlay.transform.rotation;
                            go.SetActive(true);
                        }
                        else
                        {
                            // When not parented, the effect is placed once at the bone's world
                            // position plus Offset and does not follow it.
                            GameObject go = CFX_SpawnSystem.Instance.GetNextObject(SourceEffect[i].EffectToPlay, false);
                            if(go == null)
                            {
                                return;
                            }
                            Transform t = go.transform;
                            t.position = SourceEffect[i].SpawnBone.transform.position + SourceEffect[i].Offset;
                            t.rotation = SourceEffect[i].EffectToPlay.transform.rotation;
                            go.SetActive(true);
                        }
                    }
                    else
                    {
                        // With no SpawnBone, the effect spawns at this character's own position
                        // plus Offset.
                        GameObject go = CFX_SpawnSystem.Instance.GetNextObject(SourceEffect[i].EffectToPlay, false);
                        if (go == null)
                        {
                            return;
                        }
                        Transform t = go.transform;
                        t.position = transform.position + SourceEffect[i].Offset;
                        t.rotation = SourceEffect[i].EffectToPlay.transform.rotation;
                        go.SetActive(true);
                    }
                }
            }

        }






    }

    /// <summary>
    /// Play the target effects effect given by index
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public void PlayTargetEffect(int i)
    {

        // Negative indexes pass this check; only indexes past the end return early.
        if (i > TargetEffect.Count - 1) //if parameter is larger than the length of the array given
        {
            return;
        }




        // Each target from GetTargets rolls separately with a strict <. Chance 0 never plays, and
        // Chance 1 plays unless the roll lands exactly on 1.
        if (TargetEffect[i] != null)
        {

            //Check animation info for the current ability animation (Animator.StringToHash)
            AnimatorStateInfo stateInfo = Anim.GetCurrentAnimatorStateInfo(0);  // layer is currently 0   
            int animationStateID = Animator.StringToHash("Base Layer." + AnimationName.ToString());   // animation you want to check against


            if (stateInfo.nameHash == animationStateID)
            {



                foreach (GameObject target in GetTargets())
                {
                    float random = UnityEngine.Random.Range(0f, 1f);
                    if (random < TargetEffect[i].Chance)
                    {
                        if (TargetEffect[i].EffectToPlay != null)
                        {

                            // Cleared for each target so a bone found on an earlier target is not
                            // reused when this target lacks the named bone.
                            TargetEffect[i].SpawnBone = null;

                            //Find the target bonestring
                            if (target == null)
                            {
                                Debug.Log("target is null for some reason");
                            }
                            else
                            {
                                // GetComponentsInChildren includes the target itself. The first
                                // transform whose name equals targetBoneString's text is used.
                                Transform[] targetTransforms = target.gameObject.GetComponentsInChildren<Transform>();

                                foreach (Transform transform in targetTransforms)
                                {
                                    if (transform.name == TargetEffect[i].targetBoneString.ToString())
                                    {
                                        TargetEffect[i].SpawnBone = transform.gameObject;
                                        break;
                                    }
                                }

                                if (TargetEffect[i].SpawnBone != null)
                                {
                                    // spawn onto specific bone
                                    if (TargetEffect[i].Parented)
                                    {
                                        GameObject go = CFX_SpawnSystem.Instance.GetNextObject(TargetEffect[i].EffectToPlay, false);
                                        if (go == null)
                                        {
                                            // A pool miss returns from the whole method, so
                                            // targets later in the list get no effect for this
                                            // index.
                                            return;
                                        }
                                        Transform t = go.transform;
                                        Transform tEffect = TargetEffect[i].EffectToPlay.transform;
                                        t.parent = TargetEffect[i].SpawnBone.transform;
                                        t.localPosition = tEffect.position + TargetEffect[i].Offset;
                                        t.localRotation = tEffect.transform.rotation;
                                        go.SetActive(true);
                                    }
                                    else
                                    {
                                        GameObject go = CFX_SpawnSystem.Instance.GetNextObject(TargetEffect[i].EffectToPlay, false);
                                        if (go == null)
                                        {
                                            return;
                                        }
                                        Transform t = go.transform;
                                        t.position = TargetEffect[i].SpawnBone.transform.position + TargetEffect[i].Offset;
                                        t.rotation = TargetEffect[i].EffectToPlay.transform.rotation;
                                        go.SetActive(true);
                                    }
                                }
                                else
                                {
                                    // spawn at the target's position
                                    GameObject go = CFX_SpawnSystem.Instance.GetNextObject(TargetEffect[i].EffectToPlay, false);
                                    // Fallback when the target has no bone of that name: spawns at
                                    // the target's root position plus Offset.
                                    if (go == null)
                                    {
                                        return;
                                    }
                                    Transform t = go.transform;
                                    t.position = target.transform.position + TargetEffect[i].Offset;
                                    t.rotation = TargetEffect[i].EffectToPlay.transform.rotation;
                                    go.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("TargetEffect[i] NULL");
                        }
                    }
                    else
                    {
                        Debug.Log("Failed Random Check");
                    }
                }

            }
        }
        else
        {
            Debug.Log("Target Effect null");
        }
    }

    /// <summary>
    /// Plays one target effect on a single given target, with no animator-state check. The slot
    /// argument makes the other CinematicAbility components on the same character ignore calls
    /// meant for a different slot.
    /// </summary>
    public void PlayTargetEffectProjectile(int i, int abilitySlot, GameObject target)
    {
        if (abilitySlot != AbilitySlot)
        {
            Debug.Log("Wrong Ability");
            return;
        }
        if (i > TargetEffect.Count - 1) //if parameter is larger than the length of the array given
        {
            return;
        }

        if (TargetEffect[i] != null)
        {
            if (target != null)
            {

                float random = UnityEngine.Random.Range(0f, 1f);
                // Same strict < roll as PlayTargetEffect, made once for the single target.
                if (random < TargetEffect[i].Chance)
                {
                    if (TargetEffect[i].EffectToPlay != null)
                    {

                        //Find the target bonestring
                        if (target != null)
                        {
                            Transform[] targetTransforms = target.gameObject.GetComponentsInChildren<Transform>();

                            foreach (Transform transform in targetTransforms)
                            {
                                if (transform.name == TargetEffect[i].targetBoneString.ToString())
                                {
                                    TargetEffect[i].SpawnBone = transform.gameObject;
                                    break;
                                }
                            }
                        }

                        if (TargetEffect[i].SpawnBone != null)
                        {
                            // spawn onto specific bone
                            if (TargetEffect[i].Parented)
                            {
                                GameObject go = CFX_SpawnSystem.Instance.GetNextObject(TargetEffect[i].EffectToPlay, false);
                                if (go == null)
                                {
                                    return;
                                }
                                Transform t = go.transform;
                                Transform tEffect = TargetEffect[i].EffectToPlay.transform;
                                t.parent = TargetEffect[i].SpawnBone.transform;
                                t.localPosition = tEffect.position + TargetEffect[i].Offset;
                                t.localRotation = tEffect.transform.rotation;
                                go.SetActive(true);
                            }
                            else
                            {
                                GameObject go = CFX_SpawnSystem.Instance.GetNextObject(TargetEffect[i].EffectToPlay, false);
                                if (go == null)
                                {
                                    return;
                                }
                                Transform t = go.transform;
                                t.position = TargetEffect[i].SpawnBone.transform.position + TargetEffect[i].Offset;
                                t.rotation = TargetEffect[i].EffectToPlay.transform.rotation;
                                go.SetActive(true);
                            }
                        }
                        else
                        {
                            GameObject go = CFX_SpawnSystem.Instance.GetNextObject(TargetEffect[i].EffectToPlay, false);
                            if (go == null)
                            {
                                return;
                            }
                            Transform t = go.transform;
                            t.position = target.transform.position + TargetEffect[i].Offset;
                            t.rotation = TargetEffect[i].EffectToPlay.transform.rotation;
                            go.SetActive(true);
                        }
                    }
                    else
                    {
                        Debug.Log("TargetEffect[i] NULL");
                    }
                }
                else
                {
                    Debug.Log("Failed Random Check");
                }
            }
        }
        else
        {
            Debug.Log("Target Effect null");
        }
        // Reached after every path except the early returns (wrong slot, index out of range, pool
        // miss). It empties the target cache so the next GetTargets rebuilds it.
        CachedTargets.Clear();
    }
    

    /// <summary>
    /// Plays index i of both effect lists for a battle boost and then schedules hit animations.
    /// Each index that is played starts another round of hit-animation coroutines; with rangeMax 3,
    /// every target gets three DelayPlayHitAnim calls.
    /// </summary>
    public void PlayBattleBoost(int i)
    {
        if (i < SourceEffect.Count && SourceEffect[i] != null)
        {
            Debug.Log("Spawning GameObject");
            GameObject go = CFX_SpawnSystem.Instance.GetNextObject(SourceEffect[i].EffectToPlay, false);
            if (go != null)
            {
                // The offset is added to whatever position the pooled object already has, not to a
                // bone or to the caster.
                go.transform.position += SourceEffect[i].Offset;
                go.SetActive(true);
            }

        }

        // Each target rolls separately with a strict <, as in PlayTargetEffect.
        if (i < TargetEffect.Count && TargetEffect[i] != null)
        {
            foreach (GameObject target in GetTargets())
            {

                float random = UnityEngine.Random.Range(0f, 1f);
                if (random < TargetEffect[i].Chance)
                {
                    if (TargetEffect[i].EffectToPlay != null)
                    {

                        //Find the target bonestring
                        if (target == null)
                        {
                            // A null target returns from the whole call, so the remaining targets
                            // and the hit-animation step are skipped too.
                            return;
                        }
                        if (target.gameObject == null)
                        {
                            return;
                        }
                        if (target.gameObject != null)
                        {
                            // This search has no break, so when several children share the bone
                            // name, the last one found is used. SpawnBone is not cleared per
                            // target here.
                            Transform[] targetTransforms = target.gameObject.GetComponentsInChildren<Transform>();

                            foreach (Transform transform in targetTransforms)
                            {
                                if (transform.name == TargetEffect[i].targetBoneString.ToString())
                                {
                                    TargetEffect[i].SpawnBone = transform.gameObject;
                                }
                            }
                        }
                        // A pool miss ends the call here as well, before any hit animations are
                        // scheduled.
                        GameObject go = CFX_SpawnSystem.Instance.GetNextObject(TargetEffect[i].EffectToPlay, false);
                        if (go == null)
                        {
                            return;
                        }
                        Transform t;
                        if (TargetEffect[i].SpawnBone != null)
                        {
                            // spawn onto specific bone
                            if (TargetEffect[i].Parented)
                            {
                                t = go.transform;
                                Transform tEffect = TargetEffect[i].EffectToPlay.transform;
                                t.parent = TargetEffect[i].SpawnBone.transform;
                                t.localPosition = tEffect.position + TargetEffect[i].Offset;
                                t.localRotation = tEffect.transform.rotation;
                            }
                            else
                            {
                                t = go.transform;
                                t.position = TargetEffect[i].SpawnBone.transform.position + TargetEffect[i].Offset;
                                t.rotation = TargetEffect[i].EffectToPlay.transform.rotation;
                            }
                        }
                        else
                        {
                            // spawn at the target's position
                            t = go.transform;
                            t.position = target.transform.position + TargetEffect[i].Offset;
                            t.rotation = TargetEffect[i].EffectToPlay.transform.rotation;
                        }
                        go.SetActive(true);
                    }
                    else
                    {
                        Debug.Log("TargetEffect[i] NULL");
                    }
                }
                else
                {
                    Debug.Log("Failed Random Check");
                }
            }
        }
        else
        {
            Debug.Log("Target Effect null");
        }

        //Play Target Hit Animations
        if (AbilityRef.AbilityRef.EffectList[0].TargetingMethod == (TargetingMethods)5)
        {
            foreach (GameObject target in GetTargets())
            {
                StartCoroutine(DelayPlayHitAnim(1, BattleBoostDelay, target));
            }
        }
        else
        {
            foreach (GameObject target in GetTargets())
            {
                // This branch needs every target to carry a CinematicAbility, whose Source gives
                // the target's team.
                CinematicAbility ca = target.GetComponent<CinematicAbility>();

                if (!Source.SameTeam(ca.Source))
                {
                    StartCoroutine(DelayPlayHitAnim(1, BattleBoostDelay, target));
                }
            }
        }
    }

    public void BattleBoostShoot(int i)
    {
        // Equivalent to i >= ProjectileEffect.Count, so indexes past the end return at once.
        if (i + 1 > ProjectileEffect.Count)
        {
            return;
        }

        List<GameObject> targets = GetTargets();

        // Spawns one projectile per target. A pool miss returns from the method and leaves the
        // remaining targets without a projectile.
        foreach (GameObject target in targets)
        {
            //if projectile effect index is not null and effect is not null then play
            if (ProjectileEffect[i] != null && ProjectileEffect[i].EffectToPlay != null)
            {
                GameObject go = CFX_SpawnSystem.Instance.GetNextObject(ProjectileEffect[i].EffectToPlay, false);
                if (go == null)
                {
                    return;
                }
                Transform t = go.transform;
                t.rotation = ProjectileEffect[i].EffectToPlay.transform.rotation;
                //hell_00 for example
                Vector3 targetBone = target.transform.position;
                //really just the target bone position
                foreach (Transform transform in target.gameObject.GetComponentsInChildren<Transform>())
                {
                    // No break, so the last child whose name matches targetBoneString sets the end
                    // point. The target's root position is used when none matches.
                    if (transform.name == ProjectileEffect[i].targetBoneString.ToString())
                    {
                        targetBone = transform.position;
                    }
                }
                //start above the target bone and move onto it
                t.position = targetBone + new Vector3(0, ProjectileEffect[i].YOffset, 0) + ProjectileEffect[i].Offset;
                go.SetActive(true);

                // The tween and the turn-off coroutine use the same Time, so the emission stop is
                // handed over as the projectile arrives.
                LeanTween.move(go, targetBone, ProjectileEffect[i].Time).setEase(LeanTweenType.linear);

                StartCoroutine(TurnOffProjectile(go, ProjectileEffect[i].Time));
            }
        }


    }

    /// <summary>
    /// A target that is dead in data but not yet visually dead is being killed by this hit. One
    /// slow-time coroutine starts per such target in the first effect's list.
    /// </summary>
    public void SlowTimeIfKillingBlow(float length)
    {
        foreach (CharacterManager target in AbilityRef.BattleAbilityEffects[0].cachedTargets)
        {
            if (target.isDead && !target.isVisuallyDead)
            {
                StartCoroutine(_slowTime(length));
            }
        }
    }

    /// <summary>
    /// After the delay it hands the projectile to DelayStopParticleEmission, so the particles fade
    /// out rather than vanishing. Only a newly added component gets Delay set; an existing one
    /// keeps its own value.
    /// </summary>
    public IEnumerator TurnOffProjectile(GameObject projectile, float delay)
    {
        yield return new WaitForSeconds(delay);
        // the following is a method formulated for hardcoded battle boosts only. This will cause the projectiles to not
        // just die, but also die off in a nice manner.
        if (projectile != null)
        {
            DelayStopParticleEmission dsp = projectile.GetComponent<DelayStopParticleEmission>();
            if (dsp == null)
            {
                dsp = projectile.AddComponent<DelayStopParticleEmission>();
                dsp.Delay = delay;
            }
        }
    }






    /*
    * WAYS TO REACH THIS METHOD
    * 1) The Damage is assigned via animation events
    * 2) The animation cannot run a 'Hit' animation and otherwise runs a standard hardcoded method
    * */
    public void AffectTarget()
    {
        // this may be called several times per animation, which is why the check is in place
        if (affectTargetCalled)
        {
            return;
        }

        // The flag is set only when damage is applied. If the wrong state is playing, this call
        // does nothing and a later call can still apply the damage.
        if (CineAbilityType == CinematicAbilityType.BattleBoost)
        {
            // Battle boosts have no attack state to check, so their damage applies as soon as the
            // coroutines call this.
            affectTargetCalled = true;
            AbilityRef.AffectTarget();
        }
        else
        {
            AnimatorStateInfo stateInfo = Anim.GetCurrentAnimatorStateInfo(0);  // layer is currently 0   
            int animationStateID = Animator.StringToHash("Base Layer." + AnimationName.ToString());   // animation you want to check against


            // Damage goes through when the attack state is playing, or when
            // OnAbilityAnimationComplete forces it through the fallback flag.
            if (stateInfo.nameHash == animationStateID || affectTargetFallback)
            {
                affectTargetCalled = true;
                //Run the BattleAbility's AffectTarget method because the appropriate animation is playing
                AbilityRef.AffectTarget();
            }
            else
            {
                // When the wrong state is playing, this also skips the visual impacts below.
                return;
            }
        }

        // Uses the raw cachedTargets of every effect, not the filtered GetTargets list. A
        // character listed by two effects gets VisualImpact twice.
        foreach (var effect in AbilityRef.BattleAbilityEffects)
        {
            foreach (CharacterManager target in effect.cachedTargets)
            {

                bm.VisualImpact(target, Source, AbilityRef);
                    
            }
        }
    }

    /// <summary>
    /// Turns this character to face the i-th cached target. An index past the end leaves the
    /// rotation unchanged.
    /// </summary>
    public void ChangeTarget(int i)
    {
        List<GameObject> list = GetTargets();
        Debug.Log("Targets = " + list.Count);
        if (i < list.Count)
        {
            transform.LookAt(list[i].transform);
        }
    }


    /// <summary>
    /// Subscribed in Init but takes no action.
    /// </summary>
    public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
    {
    }

    //This gets triggered from BaseAbility.cs or the plugin AbilityCinematic
    //If ability mover on, it goes back to the source.

    public void OnAbilityAnimationComplete(CharacterManager src, BattleAbility ability)
    {
        // Every CinematicAbility receives every event, so this match on source and ability picks
        // the one component the event belongs to.
        if (Source == src && ability == AbilityRef)
        {
            // When no animation event managed to apply damage during the animation, the fallback
            // flag forces it now. The flag is set for this single call only.
            if (!affectTargetCalled)
            {
                affectTargetFallback = true;
                AffectTarget();
                affectTargetFallback = false;
            }

            // Emptied so the next use of this ability rebuilds its targets from fresh battle
            // state.
            CachedTargets.Clear();

            //do the rest at your discretion
            if (CineAbilityType != CinematicAbilityType.BattleBoost)
            {
                if (!src.isDead)
                {
                    // Moves back to the stored origin, then iTween calls ResetPosition on this
                    // GameObject with this component as the parameter.
                    iTween.MoveTo(gameObject, iTween.Hash("delay", moveBackDelay, "time", moveBackTime, "position", BaseAbilityRef.OriginPos, "easetype", "linear", "oncomplete", "ResetPosition", "oncompletetarget", gameObject, "oncompleteparams", this));
                }
                else
                {
                    // A dead source skips the move and resets at once.
                    BaseAbilityRef.ResetPosition(this);
                }
            }
            else
            {
                // Battle boosts do not move, so arrival is reported straight away, which leads
                // into OnCharacterArriveBack.
                bm.CharacterArriveBack(Source, ability);
            }
        }
    }

    public void OnCharacterArriveBack(CharacterManager src, BattleAbility ability)
    {
        if (src == Source && ability == AbilityRef)
        {
            // Clears the playing marker that Activate set on the source.
            if (src.AbilityPlaying)
                src.AbilityPlaying = null;

            // AbilityAnimating stays true while queued abilities chain. It is released only when
            // the queue is empty here.
            if (bm.QueuedAbilities.Count == 0)
            {
                bm.AbilityAnimating = false;
            }
            else
            {
                StartCoroutine(NextAttack());
            }
        }
    }

    /// <summary>
    /// Waits half a second of scaled time, then checks the queue again before dequeuing, because it
    /// may have changed during the wait.
    /// </summary>
    IEnumerator NextAttack()
    {
        yield return new WaitForSeconds(.5f);
        if (bm.QueuedAbilities.Count > 0)
        {
            CinematicAbility ca = bm.QueuedAbilities.Dequeue();
            Debug.Log("Dequeueing CinematicAbility [" + ca.AbilityRef.AbilityRef.Name + "]");
            if (ca != null)
                ca.Activate();
        }
    }

    /// <summary>
    /// Stores the character's starting position and the first visually alive target's position and
    /// rotation on the BaseAbility for the move out. Boost-type abilities and battle boosts are
    /// excluded.
    /// </summary>
    public void OnAbilityActivated(CharacterManager src, BattleAbility ability)
    {
        if (Source == src && ability == AbilityRef && AbilityRef.AbilityRef.AbilityType != AbilityTypes.Boost && CineAbilityType != CinematicAbilityType.BattleBoost)
        {
            BaseAbilityRef.OriginPos = Source.StartingPosition;
            //we need to check here IF an enemy is alive to get their position.
            Transform targetT = null;
            foreach (CharacterManager target in ability.BattleAbilityEffects[0].cachedTargets)
            {
                if (!target.isVisuallyDead)
                {
                    targetT = target.WorldObject.transform;
                    break;
                }
            }
            // When every target is visually dead, TargetPos and TargetRot keep their values from
            // the previous use.
            if (targetT != null)
            {
                BaseAbilityRef.TargetPos = targetT.position;
                BaseAbilityRef.TargetRot = targetT.rotation.eulerAngles;
            }
            else
            {
                Debug.Log("CinematicAbility.OnAbilityActivated::Couldn't find a target transform that is alive [" + ability.AbilityRef.Name + "]");
            }
        }
    }

    /// <summary>
    /// Does the same position setup as OnAbilityActivated for the targeted-activation event. The
    /// target position is still taken from the first effect's cachedTargets.
    /// </summary>
    public void OnTargetedAbilityActivated(CharacterManager target, CharacterManager source, BattleAbility ability)
    {
        if (Source == source && ability == AbilityRef && AbilityRef.AbilityRef.AbilityType != AbilityTypes.Boost && CineAbilityType != CinematicAbilityType.BattleBoost)
        {
            BaseAbilityRef.OriginPos = Source.StartingPosition;
            //we need to check here IF an enemy is alive to get their position.
            Transform targetT = null;
            foreach (CharacterManager dTarget in ability.BattleAbilityEffects[0].cachedTargets)
            {
                if (!dTarget.isVisuallyDead)
                {
                    targetT = dTarget.WorldObject.transform;
                    break;
                }
            }
            if (targetT != null)
            {
                BaseAbilityRef.TargetPos = targetT.position;
                BaseAbilityRef.TargetRot = targetT.rotation.eulerAngles;
            }
            else
            {
                Debug.Log("CinematicAbility.OnTargetedAbilityActivated::Couldn't find a target transform that is alive [" + ability.AbilityRef.Name + "]");
            }
        }
    }

    /// <summary>
    /// Any defeat empties the cache, so the next GetTargets drops characters that have just become
    /// visually dead.
    /// </summary>
    public void OnClientCharacterDefeated(CharacterManager source)
    {
        CachedTargets.Clear();
    }

    //Wait for the attack animation to hit then trigger the target's HitAnim
    public void PlayHitAnim(int i)
    {
        // Does nothing unless this ability's attack state is playing on the base layer.
        AnimatorStateInfo stateInfo = Anim.GetCurrentAnimatorStateInfo(0);
        int animationStateID = Animator.StringToHash("Base Layer." + AnimationName.ToString());
        if (stateInfo.nameHash == animationStateID)
        {
            foreach (GameObject target in GetTargets())
            {
                //target's animator
                Animator anim = target.GetComponent<Animator>();
                // A target without an Animator returns from the method, so targets after it in the
                // list are not animated either.
                if (anim == null)
                {
                    Debug.Log("----Lost the Target's Animator----");
                    return;
                }

                // 0 sets HitWeak, 1 sets Hit and 2 sets Death on each target; any other value
                // changes nothing.
                switch (i)
                {
                    case 0:
                        anim.SetBool("HitWeak", true);
                        break;
                    case 1:
                        anim.SetBool("Hit", true);
                        break;
                    case 2:
                        anim.SetBool("Death", true);
                        break;
                    default:
                        break;
                }
            }
        }
    }

  

    /// <summary>
    /// Unity calls this when the component is destroyed; it runs the same cleanup as Deactivate.
    /// </summary>
    public void OnDestroy()
    {
        Deactivate();
    }

    public void ScaleObject()
    {
        // Adds to the current scale on each call, so the scale grows every time. Example: ScaleBy
        // (0.1,0.1,0.1) from scale 1 gives 1.2 after two calls.
        ObjectToScale.transform.localScale += ScaleBy;
    }

    IEnumerator _slowTime(float length)
    {
        // Game time runs at a tenth of normal speed. The wait is measured on ServerTime, because
        // scaled waits would stretch tenfold.
        Time.timeScale = .1f;
        DateTime ts = ServerTime.Now;
        SoundManager.MatchTimeScale(true);
        // Seconds is a whole number, so a length of 1.5 keeps time slowed until two full seconds
        // have passed. The loop checks once per frame.
        while ((ServerTime.Now - ts).Seconds < length)
        {
            yield return null;
        }
        Time.timeScale = 1.0f;
        SoundManager.MatchTimeScale(false);
    }

    public IEnumerator DelayPlayHitAnim(int anim, float delay, GameObject target)
    {
        // WaitForSeconds uses scaled time, so a slow-time effect lengthens this delay.
        yield return new WaitForSeconds(delay);
        // Skips targets destroyed during the wait and targets whose own CinematicAbility shows a
        // visually dead source. Targets without that component still get the animation.
        if (target != null)
        {
            //target's animator
            Animator targetAnimator = target.GetComponent<Animator>();
            if (targetAnimator == null)
            {
                yield break;
            }
            CinematicAbility ca = target.GetComponent<CinematicAbility>();
            if(ca != null)
            {
                if (ca.Source.isVisuallyDead)
                {
                    yield break;
                }
            }

            //adjust the "hit weak/hit/death" bools for the target
            switch (anim)
            {
                case 0:
                    targetAnimator.SetBool("HitWeak", true);
                    break;
                case 1:
                    targetAnimator.SetBool("Hit", true);
                    break;
                case 2:
                    targetAnimator.SetBool("Death", true);
                    break;
                default:
                    break;
            }
        }
    }

}
